/*
 * Timer service: AddTimer runs an Action after a time and returns an int ID, which is later
 * stopped or updated by ref.
 */
using System;

public interface ITimer
{
    int GetNullID { get; }

    int AddTimer(float timer, Action act,bool unscale = false);

    void StopTimer(ref int id);

    void UpdateTimer(ref int id, float newTime, Action act, bool unscale = false, bool resetCurTime = true, bool createIfNone= false);
}
