/*
 * Shows Unity Ads rewarded videos only, whatever type is requested. Awake points the show options'
 * result callback at OnShowResult, so Awake must run before the first show. Showing stores the
 * caller's callback, sets Begin and starts the ad. OnShowResult turns Unity's result into an End
 * state. One ManualUpdate call then raises Closed, hands the result to the callback, resets the
 * node and returns to None. ChangeState is raised only when the state actually changes.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Advertising
{
    public class UnityAdCernel : MonoBehaviour, IAdvertCernel
    {
        /// <summary>
        /// Passed to Advertisement.Initialize together with the test-mode flag below.
        /// </summary>
        [SerializeField] private string m_GameID;
        [SerializeField] private bool m_TestMode;


        private ShowOptions m_ShowOptions = new ShowOptions();

        public event Action<AdvertStateInfo> ChangeState;

        private void Awake()
        {
            m_ShowOptions.resultCallback = OnShowResult;
        }

        #region IAdvertCernel Support

        AdType[] IAdvertCernel.AvailableTypes
        {
            get { return new AdType[] {AdType.REWARDED_VIDEO}; }
        }

        void IAdvertCernel.Init()
        {
            // Skips initializing again once the SDK is already initialized.
            if (Advertisement.isInitialized)
                return;

            Advertisement.Initialize(m_GameID, m_TestMode);
        }

        /// <summary>
        /// adType is ignored; readiness comes from Advertisement.IsReady with no placement given.
        /// </summary>
        bool IAdvertCernel.IsLoadAdvert(AdType adType)
        {
            return IsReady;
        }

        /// <summary>
        /// Treated as a failed show, so the result is Error, unless the node's IsCallBack is
        /// already set.
        /// </summary>
        void IAdvertCernel.ManualCallAdvertClosed(AdType type)
        {
            OnShowResult(ShowResult.Failed);
        }


        #endregion

        #region Support

        private readonly AdvertNode m_AdNode = new AdvertNode();

        private AdvertStateInfo m_State = new AdvertStateInfo(AdType.NONE, StateAdvert.None, AdStateResult.None);

        /// <summary>
        /// Only the stored callback is reset; m_State keeps its current value.
        /// </summary>
        void IAdvertCernel.Clear()
        {
            m_AdNode.Reset();
        }

        void IAdvertCernel.ManualUpdate()
        {
            // Example: a skipped video leaves End/Skip. This call raises Closed/Skip, passes Skip
            // to the callback, then returns to None in the same call.
            if (m_State.StateAdvert == StateAdvert.End)
            {
                SetState(AdType.REWARDED_VIDEO, StateAdvert.Closed, m_State.Result);
                m_AdNode.Call(m_State.Result);
                m_AdNode.Reset();
                SetState(AdType.NONE, StateAdvert.None, AdStateResult.None);
            }
        }

        private bool IsReady
        {
            get
            {
                var isReady = Advertisement.IsReady();
                return isReady;
            }
        }

        bool IAdvertCernel.ShowAdvertWithCallback(AdType type, Action<AdStateResult> callback)
        {
            // type is not checked; only the busy state and readiness decide, and the ad is always
            // treated as a rewarded video.
            if (m_State.StateAdvert != StateAdvert.None)
                return false;
            var isReady = IsReady;
            if (isReady)
            {
                m_AdNode.Set(callback);
                SetState(AdType.REWARDED_VIDEO, StateAdvert.Begin, AdStateResult.NoShow);
                Advertisement.Show(m_ShowOptions);
            }
            return isReady;
        }

        private void OnShowResult(ShowResult result)
        {
            // Ignored once the node's IsCallBack is set, so a late or forced second result does
            // not overwrite the first.
            if (m_AdNode.IsCallBack)
                return;

            // Finished maps to Finish and Skipped to Skip. Every other ShowResult, Failed
            // included, maps to Error.
            var stateResult = AdStateResult.None;
            if (result == ShowResult.Finished)
                stateResult = AdStateResult.Finish;
            else if (result == ShowResult.Skipped)
                stateResult = AdStateResult.Skip;
            else
                stateResult = AdStateResult.Error;


            SetState(AdType.REWARDED_VIDEO, StateAdvert.End, stateResult);
        }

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

        #endregion
    }
}
