/// <summary>
/// Names of human NPC sound kinds, such as death, fear and hurt.
/// </summary>
public enum NPC_HumanSoundList
{
    death,fear,hurt,target,push,sayhello,sayagro,sayquestion
}
