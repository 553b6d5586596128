/// <summary>
/// Contract that turns client logging on or off through a single flag.
/// </summary>
public interface IClientLog 
{
    void SetLog(bool state);
}
