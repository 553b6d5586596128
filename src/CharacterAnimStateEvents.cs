/*
 * Binds animator state events to a character event enum, copying the enum into the base's integer
 * Type whenever inspector values change.
 */
using UnityEngine;

public class CharacterAnimStateEvents : AnimatorStateEvents
{
    public CharacterEventAnimator CharacterEventType;

    protected override int LocalType
    { get { return (int)CharacterEventType; } }

    void OnValidate()
    {
        Type = (int)CharacterEventType;
    }
}
