/*
 * Links a pointer-button group to bonus-type slots. Each button release is raised as a Click event
 * whose bonus type is the button id cast to BonusTypes. Start and the enable override raise an
 * Active event, which Args exposes as IsGetData, so listeners can fill in counts through
 * GetButtonUI. QuickAccessButtonUI handles one slot's dimming, count text and ad label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Bonuses
{
    public class UIQuickAccessPanel : FreeMonoBehaviourTemplate
    {
        [SerializeField]
        private UIPointerDownUpElements m_Buttons;

        [SerializeField]
        private Button[] m_ButtonObjects;
        [Serializable]
        private class Button : KeyValue<BonusTypes, QuickAccessButtonUI> { }

        private GameObject m_GO;

        public void Active(bool state)
        {
            // The cached GameObject may not be set yet if Active is called before InitStart.
            if (m_GO == null) m_GO = gameObject;

            if (m_GO.activeSelf != state) m_GO.SetActive(state);
        }

        public struct Args
        {
            public DefaultEventType EventType;
            public BonusTypes ClickBonusType;

            public bool IsGetData { get { return EventType == DefaultEventType.Active; } }
            public bool IsClick { get { return EventType == DefaultEventType.Click; } } 
        }

        public event Action<Args> Events;
        void CallEvent(DefaultEventType eventType, BonusTypes clickBonus)
        {
            if (Events != null) Events(new Args() { EventType = eventType, ClickBonusType = clickBonus });
        }

        /// <summary>
        /// Linear search that returns the first slot with the given type, or null when none
        /// matches.
        /// </summary>
        public QuickAccessButtonUI GetButtonUI(BonusTypes type)
        {
            for (int i = 0; i < m_ButtonObjects.Length; i++)
            {
                if (m_ButtonObjects[i].Key == type) return m_ButtonObjects[i].Value;
            }
            return null;
        }

        void OnClickButtons(int id, bool state)
        {
            if (state) return;
            CallEvent(DefaultEventType.Click, (BonusTypes)id);
        }

        protected override void InitStart()
        {
            m_GO = gameObject;
            // The handler is subscribed before the first data request is raised.
            m_Buttons.Callback += OnClickButtons;            
            SetEnable();
        }

        protected override void SetEnable()
        {
            CallEvent(DefaultEventType.Active, BonusTypes.None);
        }
    }

    [Serializable]
    public class QuickAccessButtonUI
    {
        public Image Img;
        public Text Text;
        public Text ADS;

        public void Active(bool state)
        {
            var c = Img.color;
            // A disabled slot is drawn at one third opacity and its ad label and count are hidden.
            // Enabling it only restores opacity.
            c.a = state ? 1f : 1f / 3f;
            Img.color = c;

            if (!state)
            {
                ADS.enabled = false;

                if (Text) Text.enabled = false;
            }
        }

        /// <summary>
        /// The count is shown only when positive, and the ad label only when there is no count. So
        /// count 0 with ads gives the ad label, while count 3 with ads gives "3" and no ad label.
        /// </summary>
        public void Set(int count, bool ads = false)
        {
            bool ccount = count > 0;            

            if (Text)
            {
                Text.enabled = ccount;

                if (ccount){Text.text = count.ToString();}
            }           

            SetAds(ads && !ccount);
        }

        public void SetAds(bool state)
        {
            ADS.enabled = state;

            if (state && Text != null) Text.enabled = false;
        }
    }
}

/// <summary>
/// Plain serializable key/value pair, used above to map a bonus type to its slot UI.
/// </summary>
class KeyValue< TKey, TValue>
{
    public TKey Key;
    public TValue Value;
}
