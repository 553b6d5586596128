/*
 * Keeps a serializable table of localized strings and a set of small Unity UI components.
 * TempLocalization holds one Node per key, each with a list of language/value pairs, and resolves
 * a lookup by the current language with a fallback to a configured default. The sprite swappers
 * share one template: the sealed SwapSprite asks a subclass for a sprite by integer id, assigns it
 * to an Image, then calls a hook. The label, slider and icon-row widgets write values into Text,
 * Slider and Image components, and UIGemsPanel keeps a gems label subscribed to currency changes
 * while it is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TempLocalization : IInstanceGetObjectByKey<string, string>
{
    private const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.English;

    [SerializeField]
    private List<Node> m_Texts;

    [SerializeField]
    private SystemLanguage m_DefaultLanguage = SystemLanguage.English;

    public TempLocalization(int cap)
    {
        m_Texts = new List<Node>(cap);
    }

    /// <summary>
    /// Static, so the language is picked once for the whole process and shared by every
    /// TempLocalization instance.
    /// </summary>
    private static bool m_IsSetLang = false;
    private static SystemLanguage m_CurrentLanguage;

    private SystemLanguage CurrentLanguage
    {
        // StaticData.RUL is read only on the first access; later changes to it are not seen.
        get
        {
            // Установка языка 
            if (!m_IsSetLang)
            {
                m_IsSetLang = true;
                m_CurrentLanguage = StaticData.RUL ? SystemLanguage.Russian : DEFAULT_LANGUAGE;
            }

            return m_CurrentLanguage;
        }
    }

    /// <summary>
    /// Scans from the last node down, so if two nodes share a key the later one wins; no match
    /// returns an empty string, not null.
    /// </summary>
    public string Get(string key)
    {
        SystemLanguage lang = this.CurrentLanguage;

        for (int i = m_Texts.Count - 1; i > -1; i -= 1)
        {
            if (m_Texts[i].GetKey == key)
            {
                return m_Texts[i].Get(lang, m_DefaultLanguage);
            }
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Same search with an explicit language, bypassing the cached current language; Node.Get still
    /// falls back to m_DefaultLanguage.
    /// </summary>
    public string Get(string key, SystemLanguage lang)
    {
        for (int i = m_Texts.Count - 1; i > -1; i -= 1)
        {
            if (m_Texts[i].GetKey == key)
            {
                return m_Texts[i].Get(lang, m_DefaultLanguage);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Upserts one translation: an existing node gets its entry for lang overwritten or appended,
    /// otherwise a new node is created, so repeated calls create neither duplicate keys nor
    /// duplicate languages in a node.
    /// </summary>
    public void Add(string key, string text, SystemLanguage lang)
    {
        for (int i = m_Texts.Count - 1; i >= 0; i -= 1)
        {
            if (m_Texts[i].GetKey == key)
            {
                if (m_Texts[i].ContainsKey(lang))
                {
                    m_Texts[i].Set(lang, text);
                }
                else
                {
                    m_Texts[i].Add(lang, text);
                }
                return;
            }
        }

        var node = this.CreateNode(key);
        node.Add(lang, text);
        m_Texts.Add(node);
    }

    /// <summary>
    /// Dictionary keys are int values cast to SystemLanguage; existing entries are overwritten and
    /// new languages appended in enumeration order.
    /// </summary>
    public void Add(string key, Dictionary<int, string> dict)
    {
        for (int i = m_Texts.Count - 1; i > -1; i -= 1)
        {
            if (m_Texts[i].GetKey == key)
            {
                foreach (var di in dict.Keys)
                {
                    string val = dict[di];
                    
                    if (m_Texts[i].ContainsKey((SystemLanguage)di))
                    {
                        m_Texts[i].Set((SystemLanguage)di, val);
                    }
                    else
                    {
                        m_Texts[i].Add((SystemLanguage)di, val);
                    }
                }

                return;
            }
        }

        var node = this.CreateNode(key);

        // No containment check is needed here, because distinct int keys cannot yield the same
        // language twice.
        foreach (var di in dict.Keys)
        {
            node.Add((SystemLanguage)di, dict[di]);
        }
        m_Texts.Add(node);
    }

    private Node CreateNode(string key)
    {
        // Uses the string constructor, so the key is stored in m_DefaultString and Key is left
        // unassigned.
        return new Node(key);
    }

    [Serializable]
    public class Node
    {
        [SerializeField]
        private MonoWrapString Key;
        [TextArea]
        private string m_DefaultString;

        [SerializeField]
        private List<NodeLanguage> m_LocalVals;

        public Node(MonoWrapString key) : this()
        {
            this.Key = key;
        }

        public Node(string key) : this()
        {
            m_DefaultString = key;
        }

        public Node()
        {
            m_LocalVals = new List<NodeLanguage>(10);
        }

        public string GetKey
        {
            // An assigned MonoWrapString key takes precedence over the plain string key and is
            // converted by an explicit cast.
            get { return this.Key == null ? m_DefaultString : (string)this.Key; }
        }

        public void Add(SystemLanguage lang, string val)
        {
            m_LocalVals.Add(new NodeLanguage() {Language = lang, Value = val});
        }

        /// <summary>
        /// Only overwrites an existing entry; an absent language is ignored, which is why callers
        /// check ContainsKey and use Add otherwise.
        /// </summary>
        public void Set(SystemLanguage lang, string val)
        {
            int id = -1;
            if (ContainsKey(lang, out id))
            {
                m_LocalVals[id].Value = val;
            }
        }

        /// <summary>
        /// Returns the index of the last entry for lang, or -1 with false when there is none.
        /// </summary>
        private bool ContainsKey(SystemLanguage lang, out int index)
        {
            for (int i = m_LocalVals.Count - 1; i >= 0; i -= 1)
            {
                if (m_LocalVals[i].Language == lang)
                {
                    index = i;
                    return true;
                }
            }

            index = -1;
            return false;
        }
        public bool ContainsKey(SystemLanguage lang)
        {
            int i = -1;
            return ContainsKey(lang, out i);
        }

        public bool ContainsValue(string val)
        {
            for (int i = m_LocalVals.Count - 1; i >= 0; i -= 1)
            {
                if (m_LocalVals[i].Value == val)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves in two passes, first lang and then DefaultLanguage. Example: with only
        /// {English: "Play"} and lang Russian, the first pass misses and the second returns "Play".
        /// If lang is itself the default and has no entry, a second scan would repeat the first, so
        /// an empty string is returned at once.
        /// </summary>
        public string Get(SystemLanguage lang, SystemLanguage DefaultLanguage = DEFAULT_LANGUAGE)
        {
            for (int i = m_LocalVals.Count - 1; i > -1; i -= 1)
            {
                if (m_LocalVals[i].Language == lang)
                {
                    return m_LocalVals[i].Value;
                }
            }

            if (lang == DefaultLanguage)
            {
                return string.Empty;
            }

            for (int i = m_LocalVals.Count - 1; i > -1; i -= 1)
            {
                if (m_LocalVals[i].Language == DefaultLanguage)
                {
                    return m_LocalVals[i].Value;
                }
            }

            return string.Empty;
        }

        [Serializable]
        private class NodeLanguage
        {
            [TextArea]
            public string Value;
            public SystemLanguage Language = DEFAULT_LANGUAGE;
        }
    }
}

/// <summary>
/// Targets an Image assigned in the Inspector or found on the same GameObject, and takes sprites
/// from an int-indexed list.
/// </summary>
public class UIImageSwapSprites : UIImageSwapSpritesBase
{
    [SerializeField]
    private UnityEngine.UI.Image m_Image;
    [SerializeField]
    private SpriteListByInt m_Sprites;


    protected override UnityEngine.UI.Image Image
    {
        // Looks the Image up once and caches it; if the GameObject has none, the lookup repeats on
        // every access.
        get
        {
            if (m_Image == null)
            {
                m_Image = GetComponent<UnityEngine.UI.Image>();
            }

            return m_Image;
        }
    }


    protected override Sprite GetCurrentSprite()
    {
        return Image.sprite;
    }

    protected override Sprite GetSprite(int id)
    {
        return m_Sprites.GetSpriteByName(id);
    }
}

public abstract class UIImageSwapSpritesBase : SwapSprites
{
    protected abstract UnityEngine.UI.Image Image { get; }

    protected abstract Sprite GetSprite(int id);

    protected abstract Sprite GetCurrentSprite();

    protected virtual void OnSwapSprite(int id) { }

    /// <summary>
    /// Sealed so every swap keeps one order: resolve, assign, then OnSwapSprite, which runs after
    /// the Image already shows the new sprite.
    /// </summary>
    public sealed override void SwapSprite(int spriteID)
    {
        var sprite = GetSprite(spriteID);

        this.Image.sprite = sprite;

        OnSwapSprite(spriteID);
    }
}

/// <summary>
/// On and off ids default to 0 and 1 and can be changed in the Inspector.
/// </summary>
public class UIImageTwoSwapSprites : UIImageSwapSprites
{
    [SerializeField]
    private int m_OnID;
    [SerializeField]
    private int m_OffID = 1;

    public void SetOn()
    {
        this.SwapSprite(m_OnID);
    }

    public void SetOff()
    {
        this.SwapSprite(m_OffID);
    }

    public void Set(bool state)
    {
        if (state)
        {
            this.SetOn();
        }
        else
        {
            this.SetOff();
        }
    }
}

public class UILabel : ActivityTemplate
{
    public Text Label;

    public virtual void Set(int value)
    {
        Label.text = value.ToString();
    }

    public virtual void Set(float value)
    {
        Label.text = value.ToString();
    }

    /// <summary>
    /// prev is ignored; only the new value is shown.
    /// </summary>
    public virtual void Set(int prev, int value)
    {
        Label.text = value.ToString();
    }

    public virtual void Set(float prev, float value)
    {
        Label.text = value.ToString();
    }

    public virtual void Set(string value)
    {
        Label.text = value.ToString();
    }
}

public class UISlider : ActivityTemplate
{
    public Slider Slider;

    private GameObject go;

    /// <summary>
    /// Does nothing without a Slider, caches its GameObject on first use and calls SetActive only
    /// when the state changes.
    /// </summary>
    public virtual void Active(bool state)
    {
        if (Slider == null)
        {
            return;
        }
        if (go == null)
        {
            go = Slider.gameObject;
        }

        if (go.activeSelf != state)
        {
            go.SetActive(state);
        }
    }

    public virtual void Set(float value)
    {
        Slider.value = value;
    }

    /// <summary>
    /// A max below 0.00001, zero and negatives included, yields 0 instead of a division. Example:
    /// val 30, max 120 gives 0.25.
    /// </summary>
    public virtual void Set(float val, float max)
    {
        Slider.value = max < 0.00001f ? 0 : (val / max);
    }

    public virtual void Set(int val, int max)
    {
        // The float cast keeps the ratio fractional: 3 and 4 give 0.75, not the integer 0. Only a
        // max of exactly zero is guarded.
        Slider.value = max == 0 ? 0 : ((float)val / max);
    }

    public virtual void Set(FloatValue info)
    {
        Slider.value = info.Max < 0.00001f ? 0 : (info.Value / info.Max);
    }
};

public class UISpritesDraw : ActivityTemplate
{
    public const string NameSprite = "Icon";

    [NonSerialized]
    [HideInInspector]
    public Image[] Sprites;

    [Header("Get Images from childs with \"Icon\" name")]
    public Sprite OnSprite;
    public Sprite OffSprite;

    /// <summary>
    /// Example: with 5 icons and value 2, icons 0 and 1 get OnSprite and 2 to 4 get OffSprite.
    /// value must lie between 0 and Sprites.Length, otherwise the loops index outside the array.
    /// </summary>
    public void Set(int value)
    {
        
        for (int i = 0; i < value; i++)
        {
            Sprites[i].sprite = OnSprite;
        }
        for (int i = value; i < Sprites.Length; i++)
        {
            Sprites[i].sprite = OffSprite;
        }
    }

    protected override void InitAwake()
    {
        base.InitAwake();
        InitSprites();
    }

    /// <summary>
    /// Includes inactive children, keeps only Images named exactly "Icon" by compacting them to the
    /// front of the found array, then copies them; inverse turns matches a, b, c into c, b, a.
    /// </summary>
    private void InitSprites(bool inverse = false)
    {
        Image[] s = GetComponentsInChildren<Image>(true);
        int all = 0;
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i].name == NameSprite)
            {
                s[all++] = s[i];
            }
        }
        Sprites = new Image[all];

        for (int i = 0; i < all; i++)
        {
            Sprites[i] = s[inverse ? all - 1 - i : i];
        }
    }
}

public class UIGemsPanel : IPanelElementUI
{
    public UIPointerDownUpElements InAppButtons;
    public UIPointerDownUpElements BackButton;

    public Text Gems;

    private bool isInit;

    private PlayerController pc
    {
        get
        {
            return PlayerController.I;
        }
    }

    private void Awake()
    {
    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, while isInit is still false, so Start
    /// calls it itself to make the first subscription and text update.
    /// </summary>
    private void Start()
    {
        BackButton.Callback += Back;

        isInit = true;

        OnEnable();
    }

    private void SetGems(int value)
    {
        Gems.text = value.ToString();
    }

    private void SetGems(int prev, int value)
    {
        SetGems(value);
    }

    /// <summary>
    /// Returns when state is true, so the panel is deactivated only on calls with state false.
    /// </summary>
    private void Back(int id, bool state)
    {
        if (state)
        {
            return;
        }

        Active(false);
    }

    /// <summary>
    /// Each enable adds one subscription and refreshes the text at once; OnDisable removes it,
    /// keeping subscriptions balanced.
    /// </summary>
    private void OnEnable()
    {
        if (isInit && PlayerController.Can)
        {
            pc.ControlCurrency.ChangeGems += SetGems;
            SetGems(pc.ControlCurrency.Gems);
        }
    }

    private void OnDisable()
    {
        if (PlayerController.Can)
            pc.ControlCurrency.ChangeGems -= SetGems;
    }
}
