/// <summary>
/// Tutorial flow with init, start, next-step and end calls.
/// </summary>
public interface ITutorialScheme
{
    void InitTutorial();
    void NextStep();
    void StartTutorial();
    void EndTutorial();
}
