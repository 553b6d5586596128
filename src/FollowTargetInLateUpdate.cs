/// <summary>
/// Runs the follow step in LateUpdate, after every Update this frame.
/// </summary>
public class FollowTargetInLateUpdate : AbstractFollowTarget
{
    void LateUpdate()
    {
        ManualFollow();
    }
}
