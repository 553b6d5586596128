/*
 * Holds member counts of character state enums, computed once when the type is first used.
 * TimerActionModule is a countdown that is re-armed by Reset and reports its end as an int flag.
 */
using System;

public class CharCountEnums
{
    /// <summary>
    /// Each count is the length of Enum.GetValues, not the largest value plus one, so it matches an
    /// index range only when the values run from zero without gaps.
    /// </summary>
    public static readonly int CountEnvironmentStates = Enum.GetValues(typeof(EnvironmentCharacterState)).Length;
    public static readonly int CountCharacterMoveStates = Enum.GetValues(typeof(CharacterMoveState)).Length;
    public static readonly int CountCharacterGroundStates = Enum.GetValues(typeof(CharacterGroundState)).Length;
    public static readonly int CountCharacterMoveTypes = Enum.GetValues(typeof(CharacterMoveType)).Length;
    public static readonly int CountCharacterFallStates = Enum.GetValues(typeof(CharacterFallState)).Length;
    public static readonly int CountCharacterFightStates = Enum.GetValues(typeof(CharacterFightState)).Length;
    public static readonly int CountTypeLinearMove = Enum.GetValues(typeof(TypeLinearMove)).Length;
    public static readonly int CountCharacerAirState = Enum.GetValues(typeof(CharacterAirState)).Length;
    public static readonly int CountCharacterBehaviourStates = Enum.GetValues(typeof(CharacterBehaviourState)).Length;
}

/// <summary>
/// Before the first Reset, curTimer is 0, so CheckEnd already returns 1.
/// </summary>
public class TimerActionModule
{
    private float timeToWait;
    private float curTimer;

    public TimerActionModule(float timer = 0f)
    {
        Init(timer);
    }

    public void Init(float timer)
    {
        this.timeToWait = timer;
    }

    public void Reset()
    {
        // Reset re-arms the countdown from the value given to Init. With 0.1, CheckEnd returns 0
        // until about 0.1 s of TimeManager time has passed.
        this.curTimer = this.timeToWait;
    }

    public void Update()
    {
        // The countdown stops once it reaches zero or below, and can overshoot slightly below
        // zero.
        if (curTimer > 0) this.curTimer -= TimeManager.TimeDeltaTime;
    }

    public Int32 CheckEnd()
    {
        return curTimer <= 0 ? 1 : 0;
    }
}
