/// <summary>
/// Runs the follow step in FixedUpdate, once per physics timestep.
/// </summary>
public class FollowTargetInFixedUpdate : AbstractFollowTarget
{
    void FixedUpdate()
    {
        ManualFollow();
    }
}
