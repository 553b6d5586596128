/*
 * Shows interstitial and rewarded-video ads through an IAdvertCernel kernel. One scene instance is
 * held in m_I, and static entry points forward to it. Each static Show call wraps the caller's
 * callback so the user sees a message on a skipped or failed ad. The instance then picks an ad
 * type, checks cooldown, block handlers and load state, and gives the kernel OnShowAnyAD as its
 * completion hook. A finished or skipped ad starts a cooldown that Update counts down; Update also
 * polls load states, raises LoadEvent on changes and, with m_PeriodAds on, shows ads on a timer.
 * When the application regains focus, the kernel's ManualCallAdvertClosed is called for the last
 * ad type two frames later, unless a Closed state arrives first.
 */
using Advertising;
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public sealed class AdGenerator : MonoBehaviour {

    /// <summary>
    /// True only while a registered instance exists and its GameObject is alive. Every static entry
    /// point checks this before touching m_I.
    /// </summary>
    public static bool Can { get { return m_I != null && m_I.gameObject != null; } }

    /// <summary>
    /// Forces an ad and passes what = 2, which is neither -1 nor 0, so ShowAnyAD tries rewarded
    /// video first and falls back to an interstitial. A null handler only means there is no caller
    /// callback; the user message from WrapperCallback still appears.
    /// </summary>
    public static bool Static_ForceRewardShowAnyAD(AdsCallbackHandler callback = null) {

        Action<AdStateResult> act = callback == null ? (Action<AdStateResult>)null : callback.OnCallback;
        return Static_ShowAnyAD(true, 2, act);
    }


    //finish skip error nocan nonload
    static string m_RuNoAdsMessage = "РЕКЛАМА НЕ ЗАГРУЗИЛАСЬ, ПРОВЕРЬТЕ ИНТЕРНЕТ ИЛИ ПОПРОБУЙТЕ ПОЗЖЕ";
    static string m_EnNoAdsMessage = "ADVERTISING IS NOT LOADED, CHECK INTERNET OR TRY LATER";
    static string m_RuFullAdsMessage = "РЕКЛАМУ НУЖНО ДОСМАТРИВАТЬ ДО КОНЦА ИНАЧЕ НЕ СЧИТАЕТСЯ";
    static string m_EnFullAdsMessage = "ADVERTISING MUST BE SCREENED TO THE END OTHERWISE NOT CONSIDERED";

    /// <summary>
    /// Returns a new delegate that first shows a user-facing message and then forwards to act if
    /// act is not null. On Skip it shows the must-watch-to-end text; on any other non-Finish result
    /// it shows the not-loaded text. The wrapper itself is never null, so failures reach the user
    /// even when the caller passed no callback.
    /// </summary>
    static Action<AdStateResult> WrapperCallback(Action<AdStateResult> act) {

        Action<AdStateResult> call = act;

        Action<AdStateResult> localAct = delegate (AdStateResult arg) {
            if (arg == AdStateResult.Skip) {
                ControllerMessageForUser.Static_SetMessage(StaticData.RUL ? m_RuFullAdsMessage : m_EnFullAdsMessage, TypeMessageForUser.Message2);
            }
            else if (arg != AdStateResult.Finish) {
                ControllerMessageForUser.Static_SetMessage(StaticData.RUL ? m_RuNoAdsMessage : m_EnNoAdsMessage, TypeMessageForUser.Message2);
            }
            if (call != null)
                call(arg);
        };

        return localAct;
    }

    /// <summary>
    /// With no instance, the wrapped callback gets Error at once and the not-loaded message is
    /// shown. Otherwise the instance reports its own failure reasons, because callOnFalse is true.
    /// </summary>
    public static bool Static_ShowInterstitial(bool force = false, Action<AdStateResult> callback = null) {

        bool can = Can;

        Action<AdStateResult> localAct = WrapperCallback(callback);

        if (can) can = m_I.ShowInterstitial(force, localAct, true);
        else if (localAct != null) localAct(AdStateResult.Error);

        return can;
    }

    public static bool Static_ShowRewardVideo(bool force = false, Action<AdStateResult> callback = null) {

        bool can = Can;

        Action<AdStateResult> localAct = WrapperCallback(callback);
        if (can) can = m_I.ShowRewardVideo(force, localAct, true);
        else if (localAct != null) localAct(AdStateResult.Error);

        return can;
    }
    /// <summary>
    /// Returns the instance result directly. With no instance it reports Error through the wrapper
    /// and returns false.
    /// </summary>
    public static bool Static_ShowAnyAD(bool force = false, int what = -1, Action<AdStateResult> callback = null) {

        bool can = Can;

        Action<AdStateResult> localAct = WrapperCallback(callback);

        if (can) {
            return m_I.ShowAnyAD(force, what, localAct, true);
        }
        else {
            if (localAct != null) localAct(AdStateResult.Error);
        }

        return false;
    }

    /// <summary>
    /// Query-only counterparts of the Show methods. They run the same cooldown, block and load
    /// checks, but they start nothing and invoke no callback.
    /// </summary>
    public static bool Static_CanShowInterstitial(bool force = false) {
        return Can && m_I.CanShowInterstitial(force);
    }
    public static bool Static_CanShowReward(bool force = false) {
        return Can && m_I.CanShowReward(force);
    }
    public static bool Static_CanShowAnyAD(bool force = false, int what = -1) {

        return Can && m_I.CanShowAnyAD(force, what);
    }

    /// <summary>
    /// Reports the IsReady flag cached by the last UpdateLoadStates pass, not a live kernel query.
    /// Returns false for types the kernel did not list.
    /// </summary>
    public static bool IsLoad(Advertising.AdType type) {
        return Can && m_I.InnerIsLoad(type);
    }

    /// <summary>
    /// Veto handlers. When a list converts to true, the matching Can property is false and unforced
    /// shows of that type are refused; forced shows ignore these handlers.
    /// </summary>
    static MyFuncBool m_AddBlockShowReward = new MyFuncBool(20);
    static MyFuncBool m_AddBlockShowInterstitial = new MyFuncBool(20);

    /// <summary>
    /// Registers one handler on both the reward list and the interstitial list. A null handler is
    /// ignored.
    /// </summary>
    public static event Func<bool> AddBlockShowAnyAD {
        add {
            if (value == null) return;
            m_AddBlockShowReward += value;
            m_AddBlockShowInterstitial += value;
        }
        remove {
            if (value == null) return;
            m_AddBlockShowReward -= value;
            m_AddBlockShowInterstitial -= value;
        }
    }
    public static event Func<bool> AddBlockShowReward {
        add {
            m_AddBlockShowReward += value;
        }
        remove {
            m_AddBlockShowReward -= value;
        }
    }
    public static event Func<bool> AddBlockShowInterstitial {
        add {
            m_AddBlockShowInterstitial += value;
        }
        remove {
            m_AddBlockShowInterstitial -= value;
        }
    }

    static AdGenerator m_I;
    public static event Action<LoadState> LoadEvent;

    public static AdGenerator I {
        get {
            return m_I;
        }
    }

    /// <summary>
    /// When set, Update shows an ad on its own each time timerForRandomAD runs out.
    /// </summary>
    [SerializeField]
    bool m_PeriodAds;

    /// <summary>
    /// Bounds in seconds for the periodic-ad timer. With 180 and 300 the draw lies between 180 and
    /// 301, because float Random.Range includes its upper bound and one is added to it.
    /// </summary>
    [SerializeField]
    float MinTimeRewardVideo = 180;
    [SerializeField]
    float MaxTimeRewardVideo = 300;

    /// <summary>
    /// Bounds in seconds for the cooldown after a finished or skipped ad, during which unforced
    /// shows are refused. Values of 25 and 30 give a cooldown of 25 to 31 seconds.
    /// </summary>
    [SerializeField]
    float MinTimeBetweenAd = 25;
    [SerializeField]
    float MaxTimeBetweenAd = 30;
    /// <summary>
    /// False during the cooldown. Update sets it back to true once timer reaches zero.
    /// </summary>
    bool isCanShow = true;

    IAdvertCernel AdCernel;

    /// <summary>
    /// Pauses the cooldown and periodic timers in Update. Kernel updates and load polling continue
    /// while stopped.
    /// </summary>
    [SerializeField]
    bool stop;

    public bool Stop { get { return stop; } set { stop = value; } }

    /// <summary>
    /// A single WaitForEndOfFrame, reused by every deferred-close coroutine instead of allocating
    /// one per wait.
    /// </summary>
    YieldInstruction yi = new WaitForEndOfFrame();

    /// <summary>
    /// Holds one entry per ad type the kernel makes available. It is filled in Start and kept
    /// current by UpdateLoadStates.
    /// </summary>
    LoadState[] m_LoadStates;

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1)]
    public struct LoadState {
        public bool IsReady { get; set; }
        public AdType Type { get; set; }
    }

    /// <summary>
    /// Linear search by type; the first matching entry wins.
    /// </summary>
    bool InnerIsLoad(Advertising.AdType type) {
        for (int i = 0; i < m_LoadStates.Length; i++) {
            if (m_LoadStates[i].Type == type) {
                return m_LoadStates[i].IsReady;
            }
        }
        return false;
    }

    /// <summary>
    /// Must run after AdCernel is assigned. Entries start with IsReady false, so the first poll
    /// raises LoadEvent for every type that is already loaded.
    /// </summary>
    void InitLoadStates() {
        AdType[] vals = AdCernel.AvailableTypes;
        m_LoadStates = new LoadState[vals.Length];
        for (int i = 0; i < vals.Length; i++) {
            m_LoadStates[i].Type = vals[i];
        }
    }


    /// <summary>
    /// The first instance registers as m_I; any later instance destroys its own GameObject.
    /// </summary>
    void Awake() {
        if (m_I)
            Destroy(gameObject);
        else
            m_I = this;
    }

    /// <summary>
    /// Draws the first periodic-ad delay, subscribes to focus changes and obtains the kernel. Only
    /// after that does it build the load states and hook kernel state changes, because
    /// InitLoadStates needs AdCernel to be set first.
    /// </summary>
    void Start() {

        timerForRandomAD = UnityEngine.Random.Range(MinTimeRewardVideo, MaxTimeRewardVideo + 1);

        ChangeFocusEvent(true);

        AdCernel = InitAdCernel.GetAdvertCernel;
        InitLoadStates();

        AdCernel.ChangeState += OnAdShow;

    }

    /// <summary>
    /// Unhooks from the kernel and focus events, stops any pending deferred close and empties both
    /// static block lists. Handlers registered earlier must therefore be added again for a new
    /// instance.
    /// </summary>
    void OnDestroy() {
        AdCernel.ChangeState -= OnAdShow;
        isCanShow = true;
        StopAllCoroutines();

        m_AddBlockShowReward.Clear();
        m_AddBlockShowInterstitial.Clear();


        ChangeFocusEvent(false);
    }

    /// <summary>
    /// Always removes the handler first, so repeated calls with true never subscribe twice, and a
    /// call with false leaves it unsubscribed.
    /// </summary>
    void ChangeFocusEvent(bool state) {

        ControllerFocusApplication.ChangeFocus -= OnChangeFocus;
        if (state) {
            ControllerFocusApplication.ChangeFocus += OnChangeFocus;
        }
    }

    /// <summary>
    /// Holds the ad type from the latest kernel state change. The next focus return reads it once
    /// and resets it to NONE.
    /// </summary>
    AdType m_AdType;

    /// <summary>
    /// Records the ad type of every state change. A Closed state cancels any pending deferred
    /// close, because the kernel has already reported the close.
    /// </summary>
    void OnAdShow(AdvertStateInfo stateInfo) {
        m_AdType = stateInfo.AdvertType;
        if (stateInfo.StateAdvert == StateAdvert.Closed) StopDeferredCloseAD();
    }
    /// <summary>
    /// On regaining focus with options equal to 1, schedules the kernel's manual close call for the
    /// recorded type. That type may be NONE if no ad state has arrived since the last return.
    /// </summary>
    void OnChangeFocus(FocusState state, int options) {
        if (state == FocusState.Focus && options == 1) {
            var type = m_AdType;
            m_AdType = AdType.NONE;
            DeferredCloseAD(type, AdCernel.ManualCallAdvertClosed);
        }
    }

    Coroutine m_CoroutineDeferredClosedAD;

    /// <summary>
    /// Does nothing when no coroutine is pending.
    /// </summary>
    void StopDeferredCloseAD() {
        if (m_CoroutineDeferredClosedAD != null) {
            StopCoroutine(m_CoroutineDeferredClosedAD);
            m_CoroutineDeferredClosedAD = null;
        }
    }

    /// <summary>
    /// Cancels any earlier pending close, so at most one deferred call is outstanding.
    /// </summary>
    void DeferredCloseAD(AdType type, Action<AdType> act) {
        StopDeferredCloseAD();
        m_CoroutineDeferredClosedAD = StartCoroutine(DeferredClosedAD(type, act));
    }

    /// <summary>
    /// Waits through two end-of-frame points before calling act with the type.
    /// </summary>
    IEnumerator DeferredClosedAD(AdType type, Action<AdType> act) {
        //Время чтобы сменился OnAwake/OnStart сцены
        yield return yi;
        yield return yi;
        if (act != null) act(type);

    }


    /// <summary>
    /// Shows an interstitial when it is forced or allowed by cooldown and block handlers, and when
    /// it is loaded. m_CallBack holds one pending callback: it is swapped in before the kernel
    /// call, and the previous value is restored if the kernel refuses, which is then reported as
    /// NoLoad. With callOnFalse false a failure stays silent, so ShowAnyAD can try the other type.
    /// </summary>
    bool ShowInterstitial(bool force, Action<AdStateResult> callback, bool callOnFalse) {
        bool can = force || CanInterstitial;

        bool loadCan = LoadInterstitial;
        bool showed = can && loadCan;

        if (showed) {

            Action<AdStateResult> temp = m_CallBack;

            m_CallBack = callback;
            showed = AdCernel.ShowAdvertWithCallback(AdType.INTERSTITIAL, OnShowAnyAD);
            if (!showed) {
                loadCan = false;
                m_CallBack = temp;
            }
        }

        if (!showed && callOnFalse) {
            Call(callback, can, loadCan);
        }
        return showed;
    }

    /// <summary>
    /// Follows the same flow as ShowInterstitial, but for rewarded video.
    /// </summary>
    bool ShowRewardVideo(bool force, Action<AdStateResult> callback, bool callOnFalse) {
        bool can = force || CanReward;

        bool loadCan = LoadReward;
        bool showed = can && loadCan;
        if (showed) {

            Action<AdStateResult> temp = m_CallBack;

            m_CallBack = callback;
            showed = AdCernel.ShowAdvertWithCallback(AdType.REWARDED_VIDEO, OnShowAnyAD);
            if (!showed) {
                loadCan = false;
                m_CallBack = temp;
            }
        }

        if (!showed && callOnFalse) {
            Call(callback, can, loadCan);
        }

        return showed;
    }

    /// <summary>
    /// Maps a failure to a result: NoCan when the show was not permitted, otherwise NoLoad when
    /// nothing was loaded, otherwise Error. Nothing happens for a null callback.
    /// </summary>
    static void Call(Action<AdStateResult> callback, bool can, bool loadCan) {
        if (callback != null) {
            AdStateResult result = AdStateResult.Error;
            if (!can)
                result = AdStateResult.NoCan;
            else if (!loadCan)
                result = AdStateResult.NoLoad;

            callback(result);
        }
    }

    /// <summary>
    /// A what of -1 picks 0 or 1 at random, since integer Random.Range excludes 2. A 0 tries the
    /// interstitial first; any other value tries rewarded video first. The first attempt runs
    /// silent and only the fallback reports failure, so the callback fires once. During cooldown
    /// without force it reports NoCan, because can is false there.
    /// </summary>
    bool ShowAnyAD(bool force, int what, Action<AdStateResult> callback = null, bool callOnFalse = false) {

        if (what == -1) what = Random.Range(0, 2);

        bool can = isCanShow || force;

        if (can) {
            if (what == 0) {
                can = ShowInterstitial(force, callback, false) ||
                    ShowRewardVideo(force, callback, true);
            }
            else {
                can = ShowRewardVideo(force, callback, false) ||
                    ShowInterstitial(force, callback, true);
            }
        }
        else {
            Call(callback, can, false);
        }

        return can;
    }

    /// <summary>
    /// Editor context-menu entry that forces a random ad with no callback.
    /// </summary>
    [ContextMenu("PlayAD")]
    void Test() {
        ShowAnyAD(true, -1, null, false);
    }

    /// <summary>
    /// Queries the kernel live, unlike InnerIsLoad, which reads the cached flags.
    /// </summary>
    bool LoadAdType(AdType type) {
        return AdCernel.IsLoadAdvert(type);
    }


    bool LoadReward {
        get {
            return AdCernel.IsLoadAdvert(AdType.REWARDED_VIDEO);
        }
    }
    bool LoadInterstitial {
        get {
            return AdCernel.IsLoadAdvert(AdType.INTERSTITIAL);
        }
    }

    /// <summary>
    /// Permission without force: the cooldown is over and no block handler vetoes.
    /// </summary>
    bool CanReward {
        get {
            return isCanShow && !(bool)m_AddBlockShowReward;
        }
    }
    bool CanInterstitial {
        get {
            return isCanShow && !(bool)m_AddBlockShowInterstitial;
        }
    }

    bool CanShowReward(bool force) {
        return (force || CanReward) && LoadReward;
    }

    bool CanShowInterstitial(bool force) {
        return (force || CanInterstitial) && LoadInterstitial;
    }

    /// <summary>
    /// True when either type passes its check; what only sets the order of the two checks.
    /// </summary>
    bool CanShowAnyAD(bool force, int what) {

        if (what == -1) what = Random.Range(0, 2);

        bool can = isCanShow || force;

        if (can) {
            if (what == 0) {
                can = CanShowInterstitial(force) || CanShowReward(force);
            }
            else {
                can = CanShowReward(force) || CanShowInterstitial(force);
            }
        }

        return can;
    }

    /// <summary>
    /// Kernel completion hook. A finished or skipped ad starts the cooldown and redraws both
    /// timers. Any result then goes to the pending callback, which is cleared before it runs, so
    /// that callback can start another ad and register a new one.
    /// </summary>
    void OnShowAnyAD(AdStateResult result) {

        if (result == AdStateResult.Finish || result == AdStateResult.Skip) {
            isCanShow = false;
            timerForRandomAD = UnityEngine.Random.Range(MinTimeRewardVideo, MaxTimeRewardVideo + 1);
            timer = UnityEngine.Random.Range(MinTimeBetweenAd, MaxTimeBetweenAd + 1);
        }

        var act = m_CallBack;
        m_CallBack = null;
        if (act != null) act(result);
    }

    /// <summary>
    /// Polls the kernel for each type and raises LoadEvent only on a change, passing a copy of the
    /// updated entry. The entries are structs, so they are written back by index.
    /// </summary>
    void UpdateLoadStates() {

        bool state;
        bool has = LoadEvent != null;
        for (int i = 0; i < m_LoadStates.Length; i++) {
            state = LoadAdType(m_LoadStates[i].Type);
            if (m_LoadStates[i].IsReady != state) {
                m_LoadStates[i].IsReady = state;
                if (has) LoadEvent(m_LoadStates[i]);
            }
        }

    }

    float timer;
    float timerForRandomAD;

    /// <summary>
    /// Drives the kernel and load polling every frame, even while stopped. The cooldown ends on the
    /// first frame where timer is at or below zero. Periodic ads prefer rewarded video and are not
    /// forced; if nothing is shown, the next try comes five seconds later.
    /// </summary>
    void Update() {
        AdCernel.ManualUpdate();
        UpdateLoadStates();

        if (stop) return;

        float iDeltaTime = Time.deltaTime;
        if (!isCanShow) {
            if (timer <= 0) {
                isCanShow = true;
            }
            else timer -= iDeltaTime;
        }

        if (m_PeriodAds) {
            if (timerForRandomAD <= 0) {
                bool res = ShowAnyAD(false, 1);
                if (!res) timerForRandomAD = 5;
            }
            else timerForRandomAD -= iDeltaTime;
        }
    }

    /// <summary>
    /// The single pending caller callback for the ad the kernel is currently showing; each new show
    /// overwrites it.
    /// </summary>
    Action<AdStateResult> m_CallBack;
}
