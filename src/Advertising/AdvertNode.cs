/*
 * Holds a single pending ad callback that fires at most once per Set, plus a struct bundling an
 * ad's type, state and result.
 */
using System;
using UnityEngine;

namespace Advertising {
    class AdvertNode {

        private Action<AdStateResult> m_Callback;

        protected bool m_IsCallBack = true;
        public bool IsCallBack {
            get {
                return m_IsCallBack;
            }
        }

        public void Set(Action<AdStateResult> callback) {
            m_Callback = callback;
            m_IsCallBack = false;
        }

        /// <summary>
        /// Does nothing unless Set armed the node. The callback is cleared before it runs, so a
        /// callback that calls Set again keeps its new callback armed.
        /// </summary>
        public void Call(AdStateResult result) {
            if (m_IsCallBack) {
                return;
            }
            m_IsCallBack = true;
            if (m_Callback != null) {
                var tmp = m_Callback;
                m_Callback = null;
                tmp.Invoke(result);
            }
        }
        /// <summary>
        /// Drops any pending callback without calling it.
        /// </summary>
        public void Reset() {
            m_Callback = null;
            m_IsCallBack = true;
        }
    }

    public struct AdvertStateInfo {
        public AdType AdvertType;
        public StateAdvert StateAdvert;
        public AdStateResult Result;

        public AdvertStateInfo(AdType adType, StateAdvert stateAdvert, AdStateResult result) {
            AdvertType = adType;
            StateAdvert = stateAdvert;
            Result = result;
        }
    }
}
