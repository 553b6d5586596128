/*
 * Drives a loading panel that follows a Unity AsyncOperation and shows its progress as a slider, a
 * percent label with cycling dots, and a promo tip. StartLoading stores the operation, resets
 * counters through ResetData, picks a promo index and sets the active flag. Update then runs once
 * per frame until ResetData clears the flag, which also happens when the component is disabled.
 * Timers advance on unscaled time, so a paused time scale does not freeze the dots or tips. Init
 * adjusts the layout once for narrower screens.
 */
using UnityEngine;
using System;
using System.Text;

using UnityEngine.UI;

public class UIPanelLoading : MonoBehaviour
{
    [Serializable]
    public struct ImageArray
    {
        public string name;
        public Sprite[] BackImage;

    }

    public SwitchPromoImage SwitcherPromo;

    /// <summary>
    /// Starting capacity of the percent builder, which holds at most a two-digit number plus up to
    /// three dots.
    /// </summary>
    private const int Capacity = 7;
    /// <summary>
    /// Largest number of dots after the percent; dotsCounter runs from 0 to this value.
    /// </summary>
    private const int CountDots = 3;

    public float DotsTimer = 0.5f;
    public float TextsTimer = 5;
    public float ImagesTimer = 7;

    public Text LoadPercent;
    public Text LoadText;
    public Slider LoadSlider;

    public bool IsDots = true;
    public bool IsTexts = true;

    /// <summary>
    /// Reused every frame to build the percent text, so no new builder is allocated per frame.
    /// </summary>
    System.Text.StringBuilder str = new System.Text.StringBuilder(Capacity);
    AsyncOperation Async;
    float percentTimer;
    float textsTimer;
    int dotsCounter;
    float prevProgress;

    int img;
    float imgTimer;
    /// <summary>
    /// Run flag read by Update: 1 while a load is shown, -1 when idle.
    /// </summary>
    private int active = -1;

    /// <summary>
    /// AR0 means the aspect check has not run yet, so Init does its work only once per instance.
    /// </summary>
    private PlatformAR pl = PlatformAR.AR0;
    void OnDisable()
    {
        ResetData();
    }



    void Awake()
    {
        Init();
    }

    void Init()
    {
        // Width over height above 1.55 counts as wide: 1920/1080 ≈ 1.78 gives AR16_9, while
        // 1024/768 ≈ 1.33 gives AR4_3. The narrow case shrinks the tip font, moves the tip up and
        // resizes the slider.
        if (pl == PlatformAR.AR0)
        {
            float ar = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;

            if (ar > 1.55f)
            {
                pl = PlatformAR.AR16_9;
            }
            else
            {
                pl = PlatformAR.AR4_3;
                LoadText.fontSize = 20;
                LoadText.rectTransform.anchoredPosition = new Vector2(LoadText.rectTransform.anchoredPosition.x, 63);
                LoadSlider.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 40);
            }
        }
    }

    /// <summary>
    /// Only toggles the three widgets and leaves Update's run state as it is.
    /// </summary>
    public void Active(bool state)
    {
        LoadPercent.enabled = state;
        LoadText.enabled = state;
        LoadSlider.enabled = state;
    }

    /// <summary>
    /// Returns every timer, counter and widget to its idle state. StartLoading calls this before
    /// storing a new operation, and OnDisable calls it so a hidden panel stops updating.
    /// </summary>
    void ResetData()
    {
        Async = null;
        str.Remove(0, str.Length);

        percentTimer = DotsTimer;
        textsTimer = TextsTimer;
        imgTimer = ImagesTimer;
        prevProgress = 0;
        dotsCounter = 0;

        LoadPercent.enabled = false;
        LoadPercent.text = string.Empty;
        LoadText.enabled = false;
        LoadText.text = string.Empty;

        LoadSlider.value = prevProgress;
        active = -1;
    }

    /// <summary>
    /// A null operation is ignored and leaves the panel in its previous state. The tip is shown at
    /// once rather than after the first TextsTimer interval.
    /// </summary>
    public void StartLoading(AsyncOperation asyOp, bool isDots = true, bool isTexts = true)
    {
        if (asyOp == null)
        {
            return;
        }

        ResetData();

        Async = asyOp;

        IsDots = isDots;
        IsTexts = isTexts;

        LoadPercent.enabled = true;
        LoadPercent.text = 0.ToString();
        LoadText.enabled = true;

        if (SwitcherPromo!=null)
        {
            // The promo index chooses the tip; with no switcher, -1 matches no case and gives an
            // empty tip.
            img = SwitcherPromo.GetIndex();
        }
        else
        {
            img = -1;
        }

        if (IsTexts)
        {
            LoadText.text = GetNewTextForLoadBar(img);
        }
        active = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if (active != 1) return;

        if (Async == null) active = -1;

        float dt = Time.unscaledDeltaTime;
        float latProgress = Async.progress;

        // Displayed progress only ever rises. Any reading above 0.899 is shown as 0.99, so for
        // example 0.9 gives 99 and the label never reaches 100 from progress alone.
        if (prevProgress < latProgress)
        {
            prevProgress = latProgress > 0.899f ? 0.99f : latProgress;
        }

        LoadSlider.value = prevProgress;
        // The integer percent goes first and the dots are appended below, so 0.42 with two dots
        // reads "42..".
        str.Remove(0, str.Length).Append((int)(prevProgress * 100));

        // Each DotsTimer period moves the counter through 0, 1, 2, 3 and back to 0 (modulo
        // CountDots + 1). The reset frame itself does not count down, so each step lasts about one
        // frame longer than DotsTimer.
        if (percentTimer <= 0)
        {
            percentTimer = DotsTimer;
            if (IsDots)
                dotsCounter = (dotsCounter + 1) % (CountDots + 1);
        }
        else
        {
            percentTimer -= dt;
        }
        for (int i = 0; IsDots && i < dotsCounter; ++i)
        {
            str.Append(".");
        }

        LoadPercent.text = str.ToString(0, str.Length);

        // The tip is rebuilt from the same index chosen in StartLoading, so it only changes if the
        // language flag changes.
        if (IsTexts)
        {
            if (textsTimer <= 0)
            {
                textsTimer = TextsTimer;
                LoadText.text = GetNewTextForLoadBar(img);
            }
            else
            {
                textsTimer -= dt;
            }
        }
    }

    /// <summary>
    /// StaticData.RUL selects the Russian texts. Indexes 2 and 3 share one tip, and any index
    /// outside 1–6 gives an empty string.
    /// </summary>
    string GetNewTextForLoadBar(int num)
    {
        if (StaticData.RUL)
        {
            switch (num)
            {
                case 1:
                    return "В магазине оружия теперь доступны уникальные модификации!";
                case 2:
                case 3:
                    return "Выбирай скины для персонажа на любой вкус в магазине одежды!";
                case 4:
                    return "В автомагазине теперь можно приобрести мотоциклы!";
                case 5:
                    return "Изучай город и находи кристаллы!"; 
                case 6:
                    return "Участвуй в нелегальных гонках!";
            }
        }
        else
        {
            switch (num)
            {
                case 1:
                    return "In the weapons store, now unique modifications are available!";
                case 2:
                case 3:
                    return "Choose skins for the character for every taste in the clothing store!";
                case 4:
                    return "In the autoshop you can now buy motorcycles!";
                case 5:
                    return "Explore the city and find crystals!";
                case 6:
                    return "Participate in illegal races!";
            }
        }
        return string.Empty;
    }

    string GetTextForLoadBar()
    {
        string s = string.Empty;

        if (StaticData.RUL)
        {
            // Random.Range with int arguments excludes the upper bound, so rand is 0–10. A value
            // with no matching branch leaves s empty.
            int rand = UnityEngine.Random.Range(0, 11);

            if (rand == 0)
            {
                s = "Загрузка геометрии...";
            }
            if (rand == 1)
            {
                s = "Чешем за ухом...";
            }
            if (rand == 2)
            {
                s = "Загрузка текстур счастья...";
            }
            if (rand == 3)
            {
                s = "Выборы президента России.";
            }
            if (rand == 5)
            {
                s = "Тяжело...фух...но я справлюсь!";
            }
            if (rand == 6)
            {
                s = "Ой, всё...";
            }
            if (rand == 7)
            {
                s = "Делаем ставки, господа...";
            }
            if (rand == 8)
            {
                s = "Полегче, полегче, не так быстро...";
            }
            if (rand == 9)
            {
                s = "Стоп, стоп...Упс, не то загружал...";
            }
            if (rand == 10)
            {
                s = "Много терпения говоришь? Ха!";
            }
        }
        else
        {
            int rand = UnityEngine.Random.Range(0, 11);

            if (rand == 0)
            {
                s = "Loading geometry...";
            }
            if (rand == 1)
            {
                s = "Loading textures...";
            }
            if (rand == 2)
            {
                s = "Lollipop, lollipop...";
            }
            if (rand == 3)
            {
                s = "Loading CIA databases...";
            }
            if (rand == 5)
            {
                s = "The sity was here yesterday...";
            }
            if (rand == 6)
            {
                s = "Setting up police ambushes...";
            }
            if (rand == 7)
            {
                s = "All bets are off...";
            }
            if (rand == 8)
            {
                s = "Establishing lawlesness...";
            }
            if (rand == 9)
            {
                s = "Oops,that was the wrong texture...";
            }
            if (rand == 10)
            {
                s = "Patience is the highest virtue...";
            }
        }
        return s;
    }
}
