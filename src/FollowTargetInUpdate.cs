/// <summary>
/// Runs the follow step in Update, once per rendered frame.
/// </summary>
public class FollowTargetInUpdate : AbstractFollowTarget
{
    void Update()
    {
        ManualFollow();
    }
}
