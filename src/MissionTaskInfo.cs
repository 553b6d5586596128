/// <summary>
/// Mission task display data: texts, a timed flag, an icon index, reward lines and progress values.
/// </summary>
public struct MissionTaskInfo
{
    public int ID;
    public string Name;    
    public string Description;
    public string Timer;
    public string PercentProgress;
    public string Giver;
    public bool Timed;


    public int icon;
    public string[] Reward;

    public float Progress;
    public float TimerProgress;     
}
