/*
 * Downloads a per-app JSON config and uses it to decide whether to open a web page in an in-app
 * browser, switching screen orientation between game and browser modes. One component instance,
 * kept across scene loads, holds the state, and the static members forward to it. Init wires the
 * browser bridge callbacks, applies the game orientation, then starts a coroutine that fills the
 * shared static data object. OpenBrowser shows the page only after the JSON has arrived and
 * enabled it; otherwise it reports false through BrowserActive.
 */
using UnityEngine;
using System.Collections;
using System;
using SimpleJSON;

public class PromoSDK : MonoBehaviour
{
    enum Platform
    {
        /// <summary>
        /// ANDROID is 1, so IOS implicitly takes the value 2.
        /// </summary>
        ANDROID = 1, IOS
    }

    /// <summary>
    /// Singleton set by the first Awake; any later instance destroys its own component.
    /// </summary>
    static PromoSDK I;
    /// <summary>
    /// Set to true once a page URL is actually opened; nothing here resets it.
    /// </summary>
    public static bool IsOneShot = false;

    [SerializeField]
    private ScreenOrientation GameOrientation = ScreenOrientation.LandscapeLeft;
    [SerializeField]
    private string m_JsonUrlTag = "http://promo.example/_sdk/json/";

    string JSON_URL;
    private const string Scheme = @"http://";
    private const string Host = @"promo.example/";
    private const string SdkFolder = @"_sdk/";
    private const string JsonFolder = @"json/";

    private Action m_Callback;

    /// <summary>
    /// Static, so the parsed config is shared by the static properties and outlives the component.
    /// </summary>
    static PromoSDKData data = new PromoSDKData();

    /// <summary>
    /// Raised with true just before a page opens, and with false on close, back button, load error
    /// or any refused open; OnDestroy clears all subscribers.
    /// </summary>
    public static event Action<bool> BrowserActive;

    static bool isInit = false;
    public static void OpenBrowser(string location)
    {
        if (Can) I.InnerOpenBrowser(location);
    }
    public static bool Can
    {
        // Unity's overloaded null check makes this false once the GameObject has been destroyed.
        get { return I != null && I.gameObject != null; }
    }
    public bool NeedShowPage
    {
        get { return data.needShowPage; }
    }
    public bool IsInit
    {
        get { return isInit; }
    }
    public static bool IsReceive
    {
        get { return Can && data.jsonReceived; }
    }
    public static bool IsShow
    {
        get { return InAppBrowser.IsInAppBrowserOpened(); }
    }
    public static bool IsCanOpen
    {
        get
        {
            // Mirrors the checks InnerOpenBrowser makes before it opens a page.
            return isInit && data.jsonReceived && data.needShowPage && !String.IsNullOrEmpty(data.PAGE_URL);
        }
    }

    PromoSDK.Platform platform;

    void Awake()
    {
        if (I != null)
        {
            // Removes only this duplicate component, leaving its GameObject in place.
            Destroy(this);
            return;
        }
        I = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Init();
    }
    void OnApplicationFocus(bool focus)
    {
        if (focus) ChangeOrientationForGame();
    }
    void OnDestroy()
    {
        if (I != this) return;
        BrowserActive = null;
        isInit = false;
    }

    void InitJsonUrl()
    {
        string packageName = Application.identifier;
        // ToFileTimeUtc gives 100-nanosecond ticks, so every call yields a new query string, e.g.
        // "…/json/com.a.b.json?v=<ticks>", which keeps cached copies from being served.
        JSON_URL = m_JsonUrlTag + packageName + ".json?v=" + DateTime.UtcNow.ToFileTimeUtc();
    }
    void Init()
    {
        if (isInit) return;
        InitPlatform();
        InitJsonUrl();

        // Needs an InAppBrowserBridge in the scene, since its events are subscribed to
        // immediately.
        InAppBrowserBridge bridge = FindObjectOfType<InAppBrowserBridge>();
        bridge.onBrowserClosed.AddListener(() =>
        {
            ChangeOrientationForGame();
            if (BrowserActive != null)
                BrowserActive(false);
        });
        bridge.onAndroidBackButtonPressed.AddListener(() =>
        {
            ChangeOrientationForGame();
            if (BrowserActive != null)
                BrowserActive(false);
        });
        bridge.onBrowserFinishedLoading.AddListener((string url) =>
        {
            ChangeOrientationForBrowser();
        });
        bridge.onBrowserFinishedLoadingWithError.AddListener((url, error) =>
        {
            InAppBrowser.CloseBrowser();
            ChangeOrientationForGame();
            if (BrowserActive != null) BrowserActive(false);
        });

        ChangeOrientationForGame();

        // Set before the download starts so that a later InnerOpenBrowser call does not register
        // the listeners twice.
        isInit = true;
        GetJson();
    }

    void InitPlatform()
    {
        platform = PromoSDK.Platform.ANDROID;
    }

    void GetJson()
    {
        if (data.jsonReceived == false)
            StartCoroutine(GetJsonData());
    }

    void InnerOpenBrowser(string location)
    {
        if (!isInit) Init();
        // Without config data, this starts a fetch and reports false; the caller must try again
        // later.
        if (data.jsonReceived == false)
        {
            GetJson();
            if (BrowserActive != null) BrowserActive(false);
            return;
        }
        if (data.needShowPage == false)
        {
            if (BrowserActive != null) BrowserActive(false);
            return;
        }

        InAppBrowser.DisplayOptions setting = new InAppBrowser.DisplayOptions()
        {
            displayURLAsPageTitle = false,
            backButtonText = "Back in Game",
            barBackgroundColor = "#C0C0C0",
            textColor = "#FFFFFF",
            shouldStickToPortrait = true,
        };

        if (String.IsNullOrEmpty(data.PAGE_URL) == false)
        {
            IsOneShot = true;
            if (BrowserActive != null) BrowserActive(true);
            InAppBrowser.OpenURL(data.PAGE_URL, setting);

            UserAnalytics.PushMessageSent(location + ": Open Browser");
        }
        else
        {
            if (BrowserActive != null) BrowserActive(false);
        }
    }

    void ChangeOrientationForBrowser()
    {
        switch (platform)
        {
            case PromoSDK.Platform.ANDROID:
                // A portrait flag from the JSON forces portrait for the browser; otherwise the
                // game orientation is kept.
                InnerChangeOrientation(data.portraitOrientation ? ScreenOrientation.Portrait : GameOrientation);
                break;
            case PromoSDK.Platform.IOS:
                break;
        }
    }
    void InnerChangeOrientation(ScreenOrientation orient)
    {
        // Skips the assignment when the orientation already matches.
        if (Screen.orientation == orient) return;
        Screen.orientation = orient;
    }
    void ChangeOrientationForGame()
    {
        switch (platform)
        {
            case PromoSDK.Platform.ANDROID:
                InnerChangeOrientation(GameOrientation);
                break;
            case PromoSDK.Platform.IOS:
                break;
        }
    }

    IEnumerator GetJsonData()
    {
        using (WWW www = new WWW(JSON_URL))
        {
            // Waits until the request finishes; if the text is empty, data.Init leaves
            // jsonReceived false, so the next GetJson fetches again.
            yield return www;

            data.Init(www.text, platform);
        }
    }

    class PromoSDKData
    {
        public bool needShowPage = false;
        public bool portraitOrientation = false;
        public string PAGE_URL = null;
        public bool jsonReceived = false;

        JSONNode jsonArray = null;

        public PromoSDKData()
        {

        }

        public void Init(string Text, PromoSDK.Platform platform)
        {
            // Empty or unparseable text leaves every field at its previous value.
            if (String.IsNullOrEmpty(Text) || InitJson(Text) == false) return;

            switch (platform)
            {
                case PromoSDK.Platform.ANDROID:
                    InitParameters("needShowPage", "portrait", "urlAndroid");
                    break;
                case PromoSDK.Platform.IOS:
                    InitParameters("needShowPageiOS", "portrait", "urliOS");
                    break;
            }

            // Marked as received even when keys are missing, so those fields keep their defaults;
            // the parsed tree is then dropped.
            jsonReceived = true;
            jsonArray = null;
        }

        bool InitJson(string text)
        {
            try
            {
                jsonArray = JSON.Parse(text);
            }
            catch (Exception)
            {
                // Parse errors are swallowed and reported only as false.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Takes a key name and, only when that key holds a non-empty value, replaces it with the
        /// value: "needShowPage" becomes "true" for {"needShowPage":"true"}.
        /// </summary>
        bool CheckJsonValue(ref string outIn)
        {
            JSONNode n = jsonArray[outIn];
            bool b = n != null && !string.IsNullOrEmpty(n.Value);
            if (b) outIn = n.Value;
            return b;
        }
        void InitParameters(string needShowStr, string portraitStr, string urlStr)
        {
            if (jsonArray == null)
            {
                Debug.LogError(GetType() + " error: jsonArray is null");
                return;
            }

            if (CheckJsonValue(ref needShowStr))
            {
                // Convert.ToBoolean accepts "true" or "false" in any case; any other text throws
                // FormatException.
                needShowPage = Convert.ToBoolean(needShowStr);
            }

            if (CheckJsonValue(ref portraitStr))
            {
                portraitOrientation = Convert.ToBoolean(portraitStr);
            }

            if (CheckJsonValue(ref urlStr))
            {
                PAGE_URL = Convert.ToString(urlStr);
            }
        }
    }
}
