/// <summary>
/// Conditional command that lowers ControllerMiscPolice.I.Stars by a fixed count, allowed whenever
/// at least one star is present.
/// </summary>
public class BonusPoliceLevel : ICommandConditional
{
    private int count;

    public BonusPoliceLevel(int Count)
    {
        count = Count;
    }

    public bool Can()
    {
        return ControllerMiscPolice.I.Stars > 0;
    }

    public void Execute()
    {
        ControllerMiscPolice.I.Stars -= count;
    }

    public bool ImprovedExecute()
    {
        // Checks, then executes, and returns whether the decrement happened.
        bool result = Can();
        if (result)
        {
            Execute();
        }
        return result;
    }
}
