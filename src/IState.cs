public interface IState:IFixedState
{
    void UpdateState();
}
