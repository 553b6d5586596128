/// <summary>
/// Режим IK головы NPC.
/// </summary>
public enum AI_NPC_IK_Settings
{
    Nothing,
    LookAtTF
}
