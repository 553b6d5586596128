/// <summary>
/// Whether an animation state is overridden or not.
/// </summary>
public enum StateOverrideAnimation
{
    Override,
    None
}
