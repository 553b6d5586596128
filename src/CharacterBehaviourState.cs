/// <summary>
/// Обычное управление или рэгдолл.
/// </summary>
public enum CharacterBehaviourState
{
    Default,
    Ragdoll
}
