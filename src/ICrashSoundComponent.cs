/// <summary>
/// Reports which CrashObjectType this crash-sound component belongs to.
/// </summary>
public interface ICrashSoundComponent
{
    CrashObjectType GetCrashObjectType();
}
