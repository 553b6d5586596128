/*
 * Simulates an ad back-end with no real provider, so every show request succeeds at once and
 * reports a completed ad. ShowAdvertWithCallback runs the whole ad cycle before it returns: it
 * raises ChangeState for Begin, passes Finish to the caller's callback, then raises End, Closed
 * and finally None. Every member logs an error, so any use of this back-end shows up in the log.
 * All notifications pass the same stateInfo field.
 */
using System;
using UnityEngine;

namespace Advertising
{
    internal class EmptyAdCernel : IAdvertCernel
    {
        public event Action<AdvertStateInfo> ChangeState;
        private AdvertStateInfo stateInfo = new AdvertStateInfo();
        private readonly AdvertNode m_AdNode = new AdvertNode();

        #region IAdvertCernel Support

        /// <summary>
        /// Builds a new array on every call, holding every AdType value in the order Enum.GetValues
        /// yields them, NONE included.
        /// </summary>
        AdType[] IAdvertCernel.AvailableTypes
        {
            get
            {
                Debug.LogError("AvailableTypes_EMPTY_AD_CERNEL");
                // arr only sizes the result; the second GetValues call below yields the same
                // values.
                var arr = Enum.GetValues(typeof (AdType));
                var result = new AdType[arr.Length];
                var index = 0;

                foreach (AdType item in Enum.GetValues(typeof (AdType)))
                    result[index++] = item;

                return result;
            }
        }

        void IAdvertCernel.Init()
        {
            Debug.LogError("Init_EMPTY_AD_CERNEL");
        }

        bool IAdvertCernel.IsLoadAdvert(AdType adType)
        {
            Debug.LogError("IsLoadAdvert_EMPTY_AD_CERNEL");
            // Always reports an ad as loaded, so callers always go on to show one.
            return true;
        }

        void IAdvertCernel.ManualUpdate()
        {
            Debug.LogError("ManualUpdate_EMPTY_AD_CERNEL");
        }

        private void CallChange()
        {
            // Copying the event to a local first means a handler removed after the null check
            // cannot turn the call into a null invocation.
            var action = ChangeState;
            if (action != null)
                action(stateInfo);
        }

        /// <summary>
        /// Resets all three fields and notifies even when the state is already None.
        /// </summary>
        void IAdvertCernel.Clear()
        {
            Debug.LogError("Clear_EMPTY_AD_CERNEL");
            stateInfo.StateAdvert = StateAdvert.None;
            stateInfo.AdvertType = AdType.NONE;
            stateInfo.Result = AdStateResult.None;
            CallChange();
        }

        /// <summary>
        /// There is no busy check here, unlike the real back-ends, so a second call is always
        /// accepted.
        /// </summary>
        bool IAdvertCernel.ShowAdvertWithCallback(AdType type, Action<AdStateResult> callback)
        {
            Debug.LogError("ShowAdvertWithCallback_EMPTY_AD_CERNEL");
            m_AdNode.Set(callback);
            stateInfo.Result = AdStateResult.None;
            stateInfo.AdvertType = type;
            stateInfo.StateAdvert = StateAdvert.Begin;
            CallChange();
            // The callback receives Finish while the state is still Begin, before the End
            // notification goes out.
            m_AdNode.Call(AdStateResult.Finish);
            stateInfo.StateAdvert = StateAdvert.End;
            stateInfo.Result = AdStateResult.Finish;
            CallChange();
            stateInfo.StateAdvert = StateAdvert.Closed;
            CallChange();
            stateInfo.StateAdvert = StateAdvert.None;
            stateInfo.AdvertType = AdType.NONE;
            stateInfo.Result = AdStateResult.None;
            CallChange();
            return true;
        }

        /// <summary>
        /// Reports the ad as closed with Finish and goes straight to None, with no End step in
        /// between.
        /// </summary>
        void IAdvertCernel.ManualCallAdvertClosed(AdType type)
        {
            Debug.LogError("ManualCallAdvertClosed_EMPTY_AD_CERNEL");
            stateInfo.AdvertType = type;
            stateInfo.Result = AdStateResult.Finish;
            stateInfo.StateAdvert = StateAdvert.Closed;

            m_AdNode.Call(AdStateResult.Finish);
            CallChange();
            stateInfo.StateAdvert = StateAdvert.None;
            stateInfo.AdvertType = AdType.NONE;
            stateInfo.Result = AdStateResult.None;
            CallChange();
        }

        #endregion
    }
}
