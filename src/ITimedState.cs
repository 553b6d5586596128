/// <summary>
/// Fixed state that is also updated with the elapsed time.
/// </summary>
public interface ITimedState:IFixedState
{
    void Update(float deltaTime);
}
