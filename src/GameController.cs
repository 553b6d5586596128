using UnityEngine;

/// <summary>
/// Fills localized prompts from StaticData.RUL; Init runs in GameController.Awake.
/// </summary>
public class ConstStrings //#Locals
{
    public static string GetInCar;
    public static string GetInMoto;

    public static string GetInVeh;

    public static void Init()
    {
        GetInCar = StaticData.RUL ? "Сядь в тачку" : "Get in the car";
        GetInVeh = StaticData.RUL ? "Сядь в траспорт" : "Get in the vehicle";
    }
}

public class BBBB
{
    public int K;
}

public class GameController : MonoBehaviour
{
    public static System.Action<bool> SetPause;

    private static int m_CountPauseStack;
    /// <summary>
    /// Nested pausing: a pause request while already paused increments the stack, and an unpause
    /// with a non-zero stack only decrements it. For example, Pause(true) pauses, a second
    /// Pause(true) sets the count to 1, the first Pause(false) drops it to 0 and stays paused, and
    /// the second Pause(false) resumes. Listeners are told only when the paused state actually
    /// flips.
    /// </summary>
    public static void Pause(bool state)
    {
        if (state)
        {
            if (Paused) m_CountPauseStack++;
        }
        else
        {
            if (m_CountPauseStack > 0) { m_CountPauseStack--; state = true; }
        }

        if (Paused == state) return;

        Paused = state;

        TimeManager.Pause(state);
        AudioController.Pause(state);

        if (SetPause != null) SetPause(state);
    }

    public static GameController Instance;
    public bool IsTutorial;

    /// <summary>
    /// The stack counter is static and would survive into the next scene, so it is reset here.
    /// </summary>
    private void OnDestroy()
    {
        m_CountPauseStack = 0;
        PromoSDK.BrowserActive -= OnBrowserActive;
    }

    [SerializeField]
    private bool DebugLog = true;

    private void OnValidate()
    {
        DebugEnabled();
    }

    /// <summary>
    /// When logging is configured off, logging is forced on just long enough to report that; Awake
    /// then applies DebugLog.
    /// </summary>
    private void DebugEnabled()
    {
        if (!DebugLog)
        {
            Debug.unityLogger.logEnabled = true;
            Debug.LogError("DebugLog is inactive");
        }
    }

    private void Awake()
    {
        LayerClass.Init();
        VehiclesMiscStaticData.Init();
        // Awake resets the static pause and time state, because the statics outlive the previous
        // scene.
        Debug.unityLogger.logEnabled = DebugLog;

        TimeManager.Pause(false);
        TimeManager.SetScaleTime(1f);
        Instance = this;
        Paused = false;

        ConstStrings.Init();
    }

    private void Start()
    {
        Advertising.InitAdCernel.GetAdvertCernel.Clear();

        // The flag is consumed once: that start skips the promo.
        if (StaticData.ChangeTutorialOnGame)
        {
            StaticData.ChangeTutorialOnGame = false;
        }
        else
        {
            Promo();
        }
    }

    public void Promo()
    {
        if (PromoSDK.IsOneShot) return;

        if (PromoSDK.IsCanOpen)
        {
            PromoSDK.BrowserActive += OnBrowserActive;
            PromoSDK.OpenBrowser("Begin Loading");
        }
    }
    /// <summary>
    /// Unsubscribes when the browser closes. The app is reported as unfocused while the browser is
    /// open and focused again after it closes.
    /// </summary>
    private void OnBrowserActive(bool state)
    {
        if (!state)
        {
            PromoSDK.BrowserActive -= OnBrowserActive;
        }

        ControllerFocusApplication.Static_ManualFocus(!state);
    }

    public void RESTART()
    {
        StaticData.SavePlayerData();
        // Saves player data, then loads scene index 2 asynchronously behind a loading panel
        // parented to the menu canvas.
        GameObject loadingPanel = Instantiate(Resources.Load("UI/LoadingPanel", typeof(GameObject))) as GameObject;
        loadingPanel.transform.SetParent(GameMenu.CanvasRoot, false);

        AsyncOperation mainLoading = SceneLoadAnalytics.SceneLoadAsync(2);
        loadingPanel.GetComponent<UIPanelLoading>().StartLoading(mainLoading);
    }

    private void OnApplicationQuit()
    {
        StaticData.SavePlayerData();
    }

    public static bool Paused = false;
}
