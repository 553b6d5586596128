/// <summary>
/// Gem count label whose button opens the pause panel's gems panel on release (state false), doing
/// nothing when that singleton is absent.
/// </summary>
public sealed class UIGemsLabel : UILabelWithIncrementEffect
{
    public UIPointerDownUpElements GemsButton;

    protected override void InitAwake()
    {
        base.InitAwake();
        GemsButton.Callback += OnClickGemsButton;
    }

    void OnClickGemsButton(int id, bool state)
    {
        if(!state)
        {
            if (UIPausePanel.I == null || UIPausePanel.I.gameObject == null)
                return;
            UIPausePanel.I.GemsPanel.Active(true);
        }
    }
}
