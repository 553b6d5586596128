/*
 * Runs Appodeal interstitial and rewarded video ads through a small state machine held in m_State.
 * ShowAdvertWithCallback accepts a request only when the state is idle. It stores the callback on
 * the node for that ad type, sets Begin and asks Appodeal to show the ad. The SDK listener,
 * AdCallbackForAppodeal, only moves the state to End with a result. The caller must then keep
 * calling ManualUpdate: the first call hands the result to the stored callback and sets Closed,
 * the next resets the node and returns to None. The caller's callback therefore runs inside
 * ManualUpdate, never inside an SDK listener method. ChangeState is raised only when the type,
 * stage or result actually changes.
 */
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace Advertising
{
    public class AppodealAdCernel : MonoBehaviour, IAdvertCernel
    {
        [SerializeField] private string m_Key;
        private static bool m_IsEditor = false;

        /// <summary>
        /// Created on the first Init and reused after that. ManualCallAdvertClosed also calls it
        /// directly to simulate a rewarded close.
        /// </summary>
        private AdCallbackForAppodeal m_InnerCallBacks;

        private AdvertStateInfo m_State;

        public event Action<AdvertStateInfo> ChangeState;

        #region IAdvertCernel Support

        /// <summary>
        /// Forces the end of an ad for which the SDK never reported a close. If the matching node
        /// has IsCallBack set, nothing is done. A rewarded video goes through the listener's close
        /// handler with finished false, so it becomes Skip or Finish under the 15-second rule. An
        /// interstitial ends with Error. Any other type is ignored.
        /// </summary>
        void IAdvertCernel.ManualCallAdvertClosed(AdType type)
        {
            for (var i = m_AdInfo.Count - 1; i >= 0; i--)
            {
                if (m_AdInfo[i].Type == type)
                {
                    var adVertNode = m_AdInfo[i];
                    if (adVertNode.IsCallBack)
                        return;

                    if (type == AdType.REWARDED_VIDEO)
                    {
                        if (m_InnerCallBacks != null)
                        {
                            ((IRewardedVideoAdListener) m_InnerCallBacks).onRewardedVideoClosed(false);
                        }
                    }
                    else if (type == AdType.INTERSTITIAL)
                    {
                        SetState(AdType.INTERSTITIAL, StateAdvert.End, AdStateResult.Error);
                    }
                }
            }
        }

        /// <summary>
        /// The GDPR flag passed to Appodeal is true only when HandlerGDPR.GDPR equals 1. With an
        /// empty key the SDK is not initialized, yet the listeners below are still registered.
        /// </summary>
        void IAdvertCernel.Init()
        {
            if (!string.IsNullOrEmpty(m_Key))
                Appodeal.initialize(m_Key, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, HandlerGDPR.GDPR == 1);
            else
                Debug.LogError("AdvertKey is empty");

            if (m_InnerCallBacks == null)
                m_InnerCallBacks = new AdCallbackForAppodeal(this);

            Appodeal.setRewardedVideoCallbacks(m_InnerCallBacks);
            Appodeal.setInterstitialCallbacks(m_InnerCallBacks);
        }

        /// <summary>
        /// Same effect as SetDefault: every node is reset and the state returns to None.
        /// </summary>
        void IAdvertCernel.Clear()
        {
            for (var i = m_AdInfo.Count - 1; i >= 0; i--)
                m_AdInfo[i].Reset();

            SetState(AdType.NONE, StateAdvert.None, AdStateResult.None);
        }

        /// <summary>
        /// Maps the AdType to its Appodeal id and asks the SDK. Types with no node, such as NONE,
        /// report false.
        /// </summary>
        bool IAdvertCernel.IsLoadAdvert(AdType adType)
        {
            for (var i = m_AdInfo.Count - 1; i >= 0; i--)
            {
                if (m_AdInfo[i].Type == adType)
                    return InnerLoad(m_AdInfo[i].AppodealAdID);
            }

            return false;
        }

        /// <summary>
        /// Takes two calls to finish an ad. Example: a rewarded video ends and the listener sets
        /// End/Finish. The first call passes Finish to the callback and sets Closed/Finish. The
        /// second resets the node and sets None. In any other stage this does nothing.
        /// </summary>
        void IAdvertCernel.ManualUpdate()
        {
            if (m_State.StateAdvert == StateAdvert.End)
            {
                for (var i = m_AdInfo.Count - 1; i >= 0; i--)
                {
                    if (m_AdInfo[i].Type == m_State.AdvertType)
                    {
                        m_AdInfo[i].Call(m_State.Result);
                        SetState(m_State.AdvertType, StateAdvert.Closed, m_State.Result);
                        break;
                    }
                }
            }
            else if (m_State.StateAdvert == StateAdvert.Closed)
            {
                for (var i = m_AdInfo.Count - 1; i >= 0; i--)
                {
                    if (m_AdInfo[i].Type == m_State.AdvertType)
                    {
                        m_AdInfo[i].Reset();
                        SetState(AdType.NONE, StateAdvert.None, AdStateResult.None);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false while any ad is in progress, including one that has ended but not yet been
        /// closed by ManualUpdate.
        /// </summary>
        bool IAdvertCernel.ShowAdvertWithCallback(AdType type, Action<AdStateResult> callback)
        {
            if (m_State.StateAdvert != StateAdvert.None)
                return false;

            for (var i = m_AdInfo.Count - 1; i >= 0; i--)
            {
                if (m_AdInfo[i].Type == type)
                    return ShowAdvert(m_AdInfo[i], callback);
            }

            return false;
        }

        AdType[] IAdvertCernel.AvailableTypes
        {
            get { return new AdType[] {AdType.INTERSTITIAL, AdType.REWARDED_VIDEO}; }
        }

        #endregion

        #region Support

        /// <summary>
        /// Holds one node per supported type and is searched by Type. A lookup for a type not in
        /// the list falls through.
        /// </summary>
        private readonly List<AppodealAdvertNode> m_AdInfo;

        /// <summary>
        /// Start time of the current ad. It is set when the show is requested and set again when
        /// the SDK reports the rewarded video shown. CheckTime reports whether fewer than the given
        /// number of seconds have passed since then.
        /// </summary>
        private DateTime m_DateTime;

        private void FixateBeginTime()
        {
            m_DateTime = DateTime.UtcNow;
        }

        private bool CheckTime(double timeCondition)
        {
            return (DateTime.UtcNow - m_DateTime).TotalSeconds < timeCondition;
        }

        public AppodealAdCernel()
        {
            m_State = new AdvertStateInfo(AdType.NONE, StateAdvert.None, AdStateResult.None);
            m_AdInfo = new List<AppodealAdvertNode>(2)
            {
                new AppodealAdvertNode {Type = AdType.REWARDED_VIDEO, AppodealAdID = Appodeal.REWARDED_VIDEO},
                new AppodealAdvertNode {Type = AdType.INTERSTITIAL, AppodealAdID = Appodeal.INTERSTITIAL}
            };
        }

        private static DateTime m_BeginTime;

        public double TotalSeconds
        {
            get { return (DateTime.UtcNow - m_BeginTime).TotalSeconds; }
        }

        public void SetDefault()
        {
            for (var i = m_AdInfo.Count - 1; i >= 0; i--)
                m_AdInfo[i].Reset();

            SetState(AdType.NONE, StateAdvert.None, AdStateResult.None);
        }

        /// <summary>
        /// The node is reset first so an earlier callback cannot fire for this request. If the ad
        /// is not loaded, the callback gets NoLoad right away, the state stays None and false is
        /// returned. Otherwise the time is recorded, the callback is stored, the state becomes
        /// Begin/NoShow and the SDK is asked to show the ad.
        /// </summary>
        private bool ShowAdvert(AppodealAdvertNode adNode, Action<AdStateResult> callback)
        {
            adNode.Reset();

            var isLoad = InnerLoad(adNode.AppodealAdID);
            if (isLoad)
            {
                FixateBeginTime();

                adNode.Set(callback);
                if (!m_IsEditor)
                    SetState(adNode.Type, StateAdvert.Begin, AdStateResult.NoShow);

                InnerShow(adNode.AppodealAdID);
            }
            else
            {
                callback?.Invoke(AdStateResult.NoLoad);
            }
            return isLoad;
        }

        /// <summary>
        /// When the new values equal the current ones, no event fires. Repeated SDK reports of the
        /// same outcome therefore notify only once.
        /// </summary>
        private void SetState(AdType advertType, StateAdvert state, AdStateResult result)
        {
            var diff = m_State.AdvertType != advertType || m_State.StateAdvert != state || m_State.Result != result;
            if (diff)
            {
                m_State.AdvertType = advertType;
                m_State.StateAdvert = state;
                m_State.Result = result;
                var statAction = ChangeState;
                if (statAction != null)
                    statAction(m_State);
            }
        }

        private void InnerShow(int type)
        {
            Appodeal.show(type);
        }

        private bool InnerLoad(int type)
        {
            return Appodeal.isLoaded(type);
        }

        /// <summary>
        /// Adds the Appodeal show/load id and the game's AdType to the callback holder.
        /// </summary>
        private class AppodealAdvertNode : AdvertNode
        {
            public int AppodealAdID;
            public AdType Type;
        }

        #endregion

        #region Nested Types

        #region Nested type: AdCallbackForAppodeal

        /// <summary>
        /// Turns SDK events into state changes only. Delivering the result to the caller is left to
        /// ManualUpdate.
        /// </summary>
        private class AdCallbackForAppodeal : IInterstitialAdListener, IRewardedVideoAdListener
        {
            private static bool m_IsDebug = false;
            private AppodealAdCernel AdCernel;

            public AdCallbackForAppodeal(AppodealAdCernel adCernel)
            {
                AdCernel = adCernel;
            }

            void IInterstitialAdListener.onInterstitialClicked()
            {
            }

            void IInterstitialAdListener.onInterstitialClosed()
            {
                // An interstitial close always counts as Finish.
                AdCernel.SetState(AdType.INTERSTITIAL, StateAdvert.End, AdStateResult.Finish);
            }

            void IInterstitialAdListener.onInterstitialFailedToLoad()
            {
            }

            void IInterstitialAdListener.onInterstitialLoaded(bool isPrecache)
            {
            }

            void IInterstitialAdListener.onInterstitialShown()
            {
            }

            /// <summary>
            /// A close with finished true gives Finish. A close with finished false gives Skip if
            /// fewer than 15 seconds have passed since the start time, and Finish otherwise.
            /// Example: shown at 0 s and closed unfinished at 8 s gives Skip, because 8 &lt; 15;
            /// closed unfinished at 20 s gives Finish.
            /// </summary>
            void IRewardedVideoAdListener.onRewardedVideoClosed(bool finished)
            {
                if (m_IsDebug)
                    UnityEngine.Debug.LogError("onRewardedVideoClosed=" + finished + " " + AdCernel.TotalSeconds);

                var result = AdStateResult.Finish;
                if (finished == false)
                {
                    var diff = AdCernel.CheckTime(15);
                    if (diff)
                        result = AdStateResult.Skip;
                    if (m_IsDebug)
                        UnityEngine.Debug.LogError("onRewardedVideoClosed_false=" + result);
                }
                AdCernel.SetState(AdType.REWARDED_VIDEO, StateAdvert.End, result);
            }

            void IRewardedVideoAdListener.onRewardedVideoFailedToLoad()
            {
                if (m_IsDebug)
                    UnityEngine.Debug.LogError("onRewardedVideoFailedToLoad=" + AdCernel.TotalSeconds);
            }

            void IRewardedVideoAdListener.onRewardedVideoFinished(double amount, string name)
            {
                if (m_IsDebug)
                    UnityEngine.Debug.LogError("onRewardedVideoFinished=" + AdCernel.TotalSeconds);
                // If a close with finished true follows this, it sets the same End/Finish state,
                // so SetState raises no second event.
                AdCernel.SetState(AdType.REWARDED_VIDEO, StateAdvert.End, AdStateResult.Finish);
            }

            void IRewardedVideoAdListener.onRewardedVideoLoaded(bool precache)
            {
                if (m_IsDebug)
                    UnityEngine.Debug.LogError("onRewardedVideoLoaded=" + AdCernel.TotalSeconds);
            }

            void IRewardedVideoAdListener.onRewardedVideoShown()
            {
                // Restarts the timer when the video actually appears, so the 15-second skip window
                // is measured from display, not from the show request.
                AdCernel.FixateBeginTime();
                if (m_IsDebug)
                    UnityEngine.Debug.LogError("onRewardedVideoShown=" + AdCernel.TotalSeconds);
            }
        }

        #endregion

        #endregion
    }
}
