/*
 * Adapts AdGenerator to the deferred-branch interface. Availability is a forced any-ad check, and
 * the action forces an ad that tries rewarded video first.
 */
using Advertising;
using System;

public class AdDeferredAction : IDeferredBranchAction {
    bool IDeferredBranchAction.Can {
        get {
            return AdGenerator.Static_CanShowAnyAD(true);
        }
    }

    void IDeferredBranchAction.CallAction(Action<AdStateResult> act) {
        AdGenerator.Static_ShowAnyAD(true, 1, act);
    }
}
