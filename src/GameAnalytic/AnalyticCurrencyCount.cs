/*
 * Reports currency milestones to analytics once per device. When the player's money changes, each
 * range returned for the current amount becomes a key such as "100-500" or "More 1000". The key is
 * sent tagged with the currency name and stored in PlayerPrefs, so it is not sent again. Start
 * builds the ranges for the first instance only, and Update waits for the player controller before
 * subscribing to money changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalytic {
    public class AnalyticCurrencyCount : MonoBehaviour {

        readonly MessageCreatorBase m_MessageCreater = new MessageCreatorBase(300);
        static string CURRENY_TAG;

        [SerializeField]
        CurrencyType m_Currency;
        [SerializeField]
        float[] m_Ranges;
        ImprovedRanges<CurrencyRange> m_CurrencyRanges;

        static bool m_IsInit;
        /// <summary>
        /// Builds its message keys lazily from the range bounds and caches them. From and TO are
        /// formatted with no decimals, so a bound of 99.6 reads as 100.
        /// </summary>
        class CurrencyRange : global::RangeValue {

            string m_Key;
            string m_KeyOver;

            public override string GetMessage() {
                if (string.IsNullOrEmpty(m_Key)) {
                    m_Key = From.ToString("0") + "-" + TO.ToString("0");
                }
                return m_Key;
            }

            public override string GetOverMessage() {
                if (string.IsNullOrEmpty(m_KeyOver)) {
                    m_KeyOver = "More " + TO.ToString("0");
                }
                return m_KeyOver;
            }
        }

        /// <summary>
        /// A key counts as already sent when any non-empty value is stored under it.
        /// </summary>
        bool Contains(string key) {
            return PlayerPrefs.GetString(key, string.Empty) != string.Empty;
        }

        void AddKey(string key) {
            PlayerPrefs.SetString(key, "1");
        }

        /// <summary>
        /// Produces "&lt;tag&gt;&lt;key&gt;", for example "&lt;currency&gt;&lt;100-500&gt;".
        /// ToString(true) empties the shared builder for the next message.
        /// </summary>
        string CreateMessage(string msg) {
            m_MessageCreater.Clear();
            m_MessageCreater.AddAny(CURRENY_TAG);
            m_MessageCreater.AddAny(msg);
            return m_MessageCreater.ToString(true);
        }

        void SendMessageAnalytic(string msg) {
            UserAnalytics.PushMessageSent(msg);
        }

        static List<CurrencyRange> m_List = new List<CurrencyRange>(100);

        /// <summary>
        /// Walks the returned ranges from last to first, and the range ImprovedRanges marks as last
        /// gets the open-ended over key. The shared static list is cleared before and after use.
        /// </summary>
        void OnChangeMoney(int prev, int current) {
            m_List.Clear();

            m_CurrencyRanges.GetListRrangesByRange(current, m_List);

            CurrencyRange range;
            for (int i = m_List.Count - 1; i >= 0; i--) {
                range = m_List[i];

                string key = (m_CurrencyRanges.IsLast(range)) ?
                    range.GetOverMessage() : range.GetMessage();

                if (!Contains(key)) {
                    SendMessageAnalytic(CreateMessage(key));
                    AddKey(key);
                }

            }
            m_List.Clear();
        }

        /// <summary>
        /// The static m_IsInit lets only the first component initialize. Later components remove
        /// themselves, as does one with no range thresholds.
        /// </summary>
        private void Start() {
            if (m_IsInit) {
                Destroy(this);
                return;
            }

            if (m_Ranges == null || m_Ranges.Length == 0) {
                Destroy(this);
                EditorDebugError.ComponentIsNull(typeof(ComponentPeriods), GetType(), false);
                return;
            }

            m_CurrencyRanges = new ImprovedRanges<CurrencyRange>(m_Ranges);

            CURRENY_TAG = m_Currency.ToString();

            m_IsInit = true;
        }

        /// <summary>
        /// Only the instance that initialized has built ranges, so only its destruction frees the
        /// slot for another instance.
        /// </summary>
        private void OnDestroy() {
            if (m_CurrencyRanges != null) m_IsInit = false;
        }

        /// <summary>
        /// Polls each frame until the ranges exist and the player controller singleton is
        /// available, then subscribes once and disables itself.
        /// </summary>
        private void Update() {
            if (m_CurrencyRanges != null && MonoSingleton<PlayerController>.Can) {

                MonoSingleton<PlayerController>.I.ControlCurrency.ChangeMoney += OnChangeMoney;
                enabled = false;
            }
        }
    }

}
