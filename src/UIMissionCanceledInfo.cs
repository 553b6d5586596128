/// <summary>
/// Shows the canceled-mission panel through the inherited Active; it takes no data.
/// </summary>
public sealed class UIMissionCanceledInfo : IPanelElementUI
{
    public void Set()
    {
        Active(true);
    }
}
