/*
 * Deferred action with a Can flag; CallAction takes a callback that receives an AdStateResult.
 */
using System;

public interface IDeferredBranchAction
{
    bool Can { get; }

    void CallAction(Action<AdStateResult> act);
}
