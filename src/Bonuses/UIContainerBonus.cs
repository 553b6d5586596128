using System;

using UnityEngine;

namespace Bonuses
{
    /// <summary>
    /// Base container for bonuses
    /// </summary>
    [Serializable]
    public class UIContainerBonusElement : Bonus
    {
        /// <summary>
        /// Currency of cost
        /// </summary>
        public CurrencyType Currency;
        /// <summary>
        /// ID of panel
        /// </summary>
        public int PanelID;
        /// <summary>
        /// Key for text name
        /// </summary>
        public string NameKey;
        /// <summary>
        /// Key for text description
        /// </summary>
        public string DescriptionKey;
        /// <summary>
        /// Temp localization for current element
        /// </summary>
        public TempLocalization Texts;

        /// <summary>
        /// Current language for element
        /// </summary>
        SystemLanguage CurrentLang
        {
            get { return StaticData.RUL ? SystemLanguage.Russian : SystemLanguage.English; }
        }
        /// <summary>
        /// Returns current localization name
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return GetName(CurrentLang);
        }
        /// <summary>
        /// Returns localization name for language
        /// </summary>
        public string GetName(SystemLanguage lang)
        {
            return Texts.Get(NameKey, lang);
        }
        /// <summary>
        /// Returns current localization desc
        /// </summary>
        public string GetDescription()
        {
            return GetDescription(CurrentLang);
        }
        /// <summary>
        /// Returns localization description for language
        /// </summary>
        public string GetDescription(SystemLanguage lang)
        {
            return Texts.Get(DescriptionKey, lang);
        }
    }

    /// <summary>
    /// Bonus information
    /// </summary>
    [Serializable]
    public class UIContainerBonusInfo : UIContainerBonusElement
    {
        /// <summary>
        /// Type of bonus
        /// </summary>
        public BonusTypes Type;
        /// <summary>
        /// Cost of bonus
        /// </summary>
        public int Cost;

        public int CostAds = 1;
        /// <summary>
        /// Time to next (in seconds)
        /// </summary>
        public float Timer = 30;
        public bool CanBuy = true;
        
    }
}
