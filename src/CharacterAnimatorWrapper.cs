/*
 * The character's animator wrapper (CharacterInfo.AW): ThirdPersonCharacter listens to its
 * AnimStart/AnimEnd/AnimExit with CharacterEventAnimator ids, the combat states cross-fade layer 1
 * through it, and weapon changes override the character's clips with the weapon's animations.
 */
public class CharacterAnimatorWrapper : AnimatorWrapper
{
}
