using System;

/// <summary>
/// Splits an ad result over three handlers: Finish goes to OnFinish, Skip to OnSkip, and any
/// other result (not loaded, blocked, error) to OnError. OnCallback is passed on as the ad's
/// Action&lt;AdStateResult&gt;. A handler left null is skipped.
/// </summary>
public class AdsCallbackHandler
{
    public Action OnFinish;
    public Action OnSkip;
    public Action OnError;

    public void OnCallback(AdStateResult result)
    {
        Action act;
        if (result == AdStateResult.Finish)
            act = OnFinish;
        else if (result == AdStateResult.Skip)
            act = OnSkip;
        else
            act = OnError;

        if (act != null)
            act();
    }
}
