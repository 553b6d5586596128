/*
 * Decides when to offer the player a reward for watching an ad (restoring health or armor, ammo,
 * vehicle repair, clearing police stars, gifts) and which message type to show it in. Start builds
 * OfferControl arrays and registers them in a dictionary by integer key, then subscribes to
 * player, weapon, vehicle and police events. Those handlers call ShowOffer, which checks the block
 * flags and a shared cooldown and picks a channel or message type. It shows the first matching
 * OfferControl and hides the ones shown before it. Accept callbacks run an ad through AdGenerator
 * and apply the reward only when the ad finishes. Each step is reported through ShowOfferEvent
 * using arguments cached from the last offer shown.
 */
using Bonuses;
using PrilaVan;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UserMessages;

/// <summary>
/// Start, the rules and the offer builders use PlayerController.I, KitControl.I,
/// ControllerMiscPolice.I and SpriteData.I without null checks, so those singletons must exist by
/// the time this component's Start runs.
/// </summary>
public class ControllerOfferEvents : MonoBehaviour
{
    [SerializeField]
    int countReviewForRepairTank = 1;

    [SerializeField]
    int ProcentHPForExtraHelp = 60;

    [SerializeField]
    int ProcentArmorForExtraHelp = 30;

    [SerializeField]
    int CountAmmoForExtraHelp;

    [SerializeField]
    float periodHP = 30;

    [SerializeField]
    float periodArmor = 30;

    [SerializeField]
    float periodAmmo = 30;

    [SerializeField]
    float periodRepair = 30;

    [SerializeField]
    float periodPoliceStar = 30;

    /// <summary>
    /// Used as the AddPeriod value of the three gift offers, and SetOrderOffer adds one second to
    /// it to get the default rotation delay (300 gives 301).
    /// </summary>
    [SerializeField]
    float periodOrderOffer = 300;

    [SerializeField]
    float periodHpAndAmmo = 30;

    [SerializeField]
    float periodGetTank = 30;

    [SerializeField]
    float ProcentHPVehicleForExtraHelp = 30;

    [SerializeField]
    float m_TimeViewHint = 15;

    [Tooltip("Пока не используется со здоровьем")]
    [SerializeField]
    TypeUserMessage m_MsgTypeChangeHealth;

    [SerializeField]
    TypeUserMessage m_MsgTypeChangeArmor;

    [SerializeField]
    TypeUserMessage m_MsgTypeChangeAmmo;

    [SerializeField]
    TypeUserMessage m_MsgTypeChangeHealthAndAmmo;

    /// <summary>
    /// Raised by Show with the message type, after ManagerUserMessages has received the parameters
    /// for that message.
    /// </summary>
    public event Action<UserMessages.TypeUserMessage> ShowMessage;
    [SerializeField]
    UIUserDialogMessage UIUserHintMessagePanel;

    /// <summary>
    /// Holds the callbacks of the message most recently passed to DefaultSettingMessage; each new
    /// message overwrites them.
    /// </summary>
    Action OnAccept;

    Action OnCancel;

    /// <summary>
    /// When true, every ShowOffer overload returns before showing anything. Death, resurrection and
    /// SetBlock write it.
    /// </summary>
    bool m_Block;

    [SerializeField]
    Period m_TimeBetweenOffers;


    #region Registration

    /// <summary>
    /// Maps a registration key to its offers; ShowOffer and SetConcreteBlock look entries up by the
    /// integer value of a TypeOffer.
    /// </summary>
    Dictionary<int, OfferInfo> m_OffersDict = new Dictionary<int, OfferInfo>(10);


    /// <summary>
    /// One registration: the key, every channel or message variant of that offer, and a block flag
    /// that SetConcreteBlock sets and any re-registration clears.
    /// </summary>
    class OfferInfo
    {
        public int Key;
        public OfferControl[] Offers;
        public bool Block;
    }

    #endregion

    #region Instance

    /// <summary>
    /// Single live instance assigned in Awake; static entry points guard on Can before touching it.
    /// </summary>
    public static ControllerOfferEvents I;

    void Awake()
    {
        // The first instance wins. A later duplicate removes only this component, not its
        // GameObject, and returns so it never becomes I.
        if (I == null)
        {
            I = this;
        }
        else
        {
            Destroy(this);
            return;
        }
    }

    void OnDestroy()
    {
        // Removes the tank-seat subscription so the static event no longer calls back into a
        // destroyed component; removing a handler that was never added does nothing.
        InitBlocks(false);
    }

    #endregion

    #region Start/Stop

    void Start()
    {
        // Init runs first so the counters, the hint action and the registrations exist before the
        // death and resurrection handlers can fire.
        Init();
        PlayerController.I.PlayerTarget.LifeControl.EmptyDeath += OnDeath;
        PlayerController.I.PlayerTarget.LifeControl.EmptyResurrection += OnRessurection;
    }

    /// <summary>
    /// Calls Unity's StopCoroutine only for a non-null handle. Calls to StopCoroutine inside this
    /// class resolve to this method, so callers may pass a handle that was never started.
    /// </summary>
    void StopCoroutine(Coroutine cor)
    {
        if (cor != null)
        {
            base.StopCoroutine(cor);
            cor = null;
        }
    }

    #endregion

    #region Client Events

    void OnDeath()
    {
        // Blocks new offers while the player is dead; OnRessurection lifts the block again.
        m_Block = true;
    }

    void OnRessurection()
    {
        m_Block = false;
    }


    void OnButtonsStatus(TypeButton status)
    {
        switch (status)
        {
            case TypeButton.Accept:
                break;
            case TypeButton.Cancel:
            case TypeButton.Exit:
                break;
            default:
                break;
        }
    }

    #endregion

    #region Block

    /// <summary>
    /// Does nothing when no live instance exists. By default it also hides every message currently
    /// managed by ManagerUserMessages.
    /// </summary>
    public static void Static_SetBlock(bool state, bool deactiveAllCurrent = true)
    {
        if (Can)
        {
            I.SetBlock(state, deactiveAllCurrent);
        }
    }

    /// <summary>
    /// Состояние не запускать новые предложения - для прозрачности обращения 
    /// </summary>
    public static bool IsBlock
    {
        get
        {
            return Can && I.m_Block;
        }
    }

    /// <summary>
    /// The state is written before the optional HideAll, so nothing shown after the hide can slip
    /// past the new block.
    /// </summary>
    void SetBlock(bool state, bool deactiveAllCurrent)
    {
        m_Block = state;
        if (deactiveAllCurrent)
        {
            HideAll();
        }
    }

    #endregion
    
    #region Public

    /// <summary>
    /// Unity's overloaded equality treats a destroyed object as null, so this is false both before
    /// Awake and after the instance is destroyed.
    /// </summary>
    public static bool Can
    {
        get
        {
            return I != null && I.gameObject != null;
        }
    }

    public static void StaticRegister(int key, OfferControl[] offers)
    {
        if (!Can) return;
        I.Register(key, offers);
    }

    /// <summary>
    /// Регистрация предложений в контроллер с индексом key
    /// </summary>
    /// <param name="key">ключ/</param>
    /// <param name="offers">список всех каналов для показания предложений с индексом key</param>
    public void Register(int key, OfferControl[] offers)
    {
        if (!Can) return;
        // Re-registering a key replaces the whole entry, which also clears any block set earlier
        // with SetConcreteBlock for that key.
        if (m_OffersDict.ContainsKey(key))
        {
            m_OffersDict[key] = new OfferInfo() { Key = key, Offers = offers };
        }
        else
        {
            m_OffersDict.Add(key, new OfferInfo() { Key = key, Offers = offers });
        }
    }

    #endregion

    #region Init

    void Init()
    {
        int count = Enum.GetValues(typeof(TypeOffer)).Length;
        // The counters are static and are created only once while the script domain lives, so
        // ad-show counts carry over when the scene reloads. The keys run from 0 to count-1, so
        // lookups by (int)type succeed only when the TypeOffer values are contiguous from 0.
        if (countShowOffers == null)
        {
            countShowOffers = new Dictionary<int, CountOffers>(count);
            for (int i = 0; i < count; i++)
            {
                countShowOffers.Add(i, new CountOffers());
            }
        }

        InitShowMessage();
        InitEvents();
        // InitHints must come before any offer is shown, because DefaultSettingMessage schedules
        // ActionHint, which is assigned there.
        InitHints();
        InitParams();
    }

    void InitParams()
    {
        InitChangeHealth();
        InitChangeArmor();
        InitChangeAmmo();
        InitRepairVehicle();
        InitPoliceStars();
        InitOrderGift();
        // Subscribes the tank-seat handler last, after the offers it may block have been
        // registered.
        InitBlocks(true);
    }

    void InitBlocks(bool state)
    {
        // Always unsubscribes first, so calling this repeatedly with true never adds the handler
        // twice, and calling it with false only removes it.
        MoveTowerTank.PlayerSeatInTank -= OnSeatTank;
        if (state)
        {
            MoveTowerTank.PlayerSeatInTank += OnSeatTank;
        }
    }

    void OnSeatTank(bool state)
    {
        // Sitting in a tank blocks the police-star offer; leaving the tank passes false and
        // unblocks it. The lookup uses (int)TypeOffer.RemoveCrimeLevel as the key.
        SetConcreteBlock(TypeOffer.RemoveCrimeLevel, state);
    }

    #endregion

    #region Template

    /// <summary>
    /// Common ShowMessage delegate for every OfferShowModule built here. It stores the callbacks,
    /// starts the auto-hide timer for hints, hands the parameters to ManagerUserMessages and then
    /// raises ShowMessage.
    /// </summary>
    void DefaultSettingMessage(DefaultUserMessageParams prmts)
    {
        OnAccept = prmts.OnAccept;
        OnCancel = prmts.OnCancel;
        if(prmts.TypeMessage == TypeUserMessage.Hint)
        {
            // A hint's parameters must be UserHintMessageControllerParams, otherwise this cast
            // throws. The timer id is kept so ActionHint or the panel callback can cancel or reset
            // it.
            id_ActionHint = TimerController.StaticAddTimer(((UserHintMessageControllerParams)prmts).ShowTime, ActionHint, true);
        }

        ManagerUserMessages.Static_SetMessage(prmts);
        Show(prmts.TypeMessage);
    }

    void Show(TypeUserMessage typeMessage)
    {
        if (ShowMessage != null)
        {
            ShowMessage(typeMessage);
        }
    }

    void HideAll()
    {
        ManagerUserMessages.HideAll();
    }

    void InitShowMessage()
    {


    }

    #endregion

    #region Hide/Show messages (Callbacks)

    /// <summary>
    /// Смена типа показа предложения
    /// </summary>
    public void ChangeTypeMessage(TypeOffer type, TypeUserMessage typeMessage, ShowTypeOffer showType = ShowTypeOffer.Ad)
    {

    }

    /// <summary>
    /// Offers shown successfully since the last hide-all. ShowOffer appends to it, and the Deactive
    /// methods hide and remove entries from it.
    /// </summary>
    List<UserMessages.OfferControl> m_LastActiveOffers = new List<UserMessages.OfferControl>(20);

    public void AllDeactiveLastOffers()
    {
        // Walks the list backwards and hides each message type before clearing, so nothing stays
        // visible once the list is empty.
        for (int i = m_LastActiveOffers.Count - 1; i >= 0; i--)
        {
            ManagerUserMessages.Hide(m_LastActiveOffers[i].MessageType);
        }
        m_LastActiveOffers.Clear();
    }

    /// <summary>
    /// Деактивировать предыдущее предложения
    /// </summary>
    public void DeactiveOffer(TypeOffer type)
    {
        // Iterates from the end so RemoveAt does not shift entries that are still unvisited; every
        // entry of the given type is hidden and removed.
        for (int i = m_LastActiveOffers.Count - 1; i >= 0; i--)
        {
            if (m_LastActiveOffers[i].Type == type)
            {
                ManagerUserMessages.Hide(m_LastActiveOffers[i].MessageType);
                m_LastActiveOffers.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Деактивировать предыдущее предложения
    /// </summary>
    void DeactiveLastOffers(TypeUserMessage typeMessage)
    {
        // Same backward removal, matching on message type; ActionHint uses it to drop timed-out
        // hints from the list.
        for (int i = m_LastActiveOffers.Count - 1; i >= 0; i--)
        {
            if (m_LastActiveOffers[i].MessageType == typeMessage)
            {
                ManagerUserMessages.Hide(m_LastActiveOffers[i].MessageType);
                m_LastActiveOffers.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Установить состояние блокировки определенному предложению
    /// </summary>
    public void SetConcreteBlock(TypeOffer type, bool state = true)
    {
        // Unregistered keys are ignored. The flag lasts until Register replaces the entry.
        OfferInfo offerInfo;
        if (m_OffersDict.TryGetValue((int)type, out offerInfo))
        {
            offerInfo.Block = state;
        }
    }


    /// <summary>
    /// Показать предложение одного из 3х видов (TypeOffer), только одного (ShowTypeOffer)
    /// </summary>
    /// <param name="type">типа предлжения</param>
    /// <param name="showType">канал показа</param>
    /// <param name="force">бронь</param>
    public bool ShowOffer(TypeOffer type, ShowTypeOffer showType, bool force = false)
    {
        // This channel-based overload refuses while the player is dead, while the instance is
        // blocked, or while the game time scale is effectively zero (paused).
        if (!PlayerController.I.PlayerTarget.LifeControl.Lived) return false;
        if (m_Block || TimeManager.TimeScaleTime <= 0.00001f)
        {
            return false;
        }

        OfferInfo offerInfo;
        if (m_OffersDict.TryGetValue((int)type, out offerInfo))
        {
            if (offerInfo.Block)
            {
                return false;
            }

            // Only the first OfferControl whose channel matches is tried. FillHealth and FillArmor
            // register both variants with ShowTypeOffer.Ad, so this overload always reaches the
            // hint at index 0 for them.
            foreach (var item in offerInfo.Offers)
            {
                if (item.ShowType == showType)
                {
                    // Earlier offers are hidden only when this one reports it can show, or when
                    // forced, so a refusal leaves the current message on screen.
                    bool canShow = force || item.CanShow;
                    if (canShow)
                    {
                        AllDeactiveLastOffers();
                    }
                    // Show decides whether the offer actually appeared; on success it is tracked,
                    // the shared cooldown restarts, and a Show event is raised with args that
                    // later Accept and Cancel events reuse.
                    bool isActive = item.Show(force);

                    if (isActive)
                    {
                        m_LastActiveOffers.Add(item);
                        m_TimeBetweenOffers.Start();
                        CallEvent(GetShowArgs(item));
                    }

                    return isActive;
                }
            }
        }

        return false;
    }

    public bool ShowOffer(TypeOffer type, TypeUserMessage showType, bool force = false)
    {
        Debug.LogError("showType=" + type);
        if (showType == TypeUserMessage.None) return false;
        // Unlike the channel overload, this one does not check whether the player is alive or the
        // game is paused, only the instance and per-entry blocks. Returns false at once for
        // TypeUserMessage.None.
        if (m_Block)
        {
            return false;
        }

        OfferInfo offerInfo;
        if (m_OffersDict.TryGetValue((int)type, out offerInfo))
        {
            if (offerInfo.Block)
            {
                return false;
            }

            // Picks the first registered variant with the requested message type (Hint or Offer),
            // then follows the same hide, show and track steps as the channel overload.
            foreach (var item in offerInfo.Offers)
            {
                if (item.MessageType == showType)
                {
                    bool canShow = force || item.CanShow;
                    if (canShow)
                    {
                        AllDeactiveLastOffers();
                    }
                    bool isActive = item.Show(force);

                    if (isActive)
                    {
                        m_LastActiveOffers.Add(item);
                        m_TimeBetweenOffers.Start();
                        CallEvent(GetShowArgs(item));
                    }

                    return isActive;
                }
            }
        }

        return false;
    }



    /// <summary>
    /// Проверка можно ли показывать предложение
    /// </summary>
    bool CheckUnPause()
    {
        // True while the game is running; the threshold treats a time scale at or below 0.00001 as
        // paused.
        return TimeManager.TimeScaleTime > 0.00001f;
    }

    /// <summary>
    /// PlayerPrefs key for the health tutorial offer; TutorialOffer and SetTutorialOffer use such
    /// keys.
    /// </summary>
    const string TUTOR_OFFER_HEALTH = "TUTOR_OFFER_HEALTH";

    /// <summary>
    /// Есть ли туториал оффера
    /// </summary>
    bool TutorialOffer(string key)
    {
        // Checks only whether the key exists, so any stored value counts as already shown.
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// Отметить обучающий оффер показанным
    /// </summary>
    void SetTutorialOffer(string key)
    {
        PlayerPrefs.SetString(key, "1");
    }

    #endregion

    #region Maintenance

    void Update()
    {
    }

    /// <summary>
    /// Rules checked by CheckTriggers in reverse order.
    /// </summary>
    List<RuleOffer> m_NewOffers = new List<RuleOffer>(20);

    void CheckTriggers()
    {
        // Scans from the end and shows only the first rule whose Trigger is set, forced through
        // its current node's message type, then returns, so at most one offer is shown per call.
        for (int i = m_NewOffers.Count - 1; i >= 0; i--)
        {
            RuleOffer offer = m_NewOffers[i];
            if (offer.Trigger)
            {
                var node = offer.GetCurrentNode();
                ShowOffer(offer.Type, node.Type, true);
                return;
            }
        }
    }

    #endregion

    #region ShowOffersOrderly (explicit)

    /// <summary>
    /// Queue of gift offers shown in turn by the gift timer; ShowOrderOffer throws if this list is
    /// empty.
    /// </summary>
    [SerializeField]
    List<TypeOffer> m_OrderOffers;

    public void SetToEndOrderOffer(TypeOffer type)
    {
        // Moves the last occurrence of the type to the back of the queue and stops; nothing
        // changes if the type is absent.
        for (int i = m_OrderOffers.Count - 1; i >= 0; i--)
        {
            if (m_OrderOffers[i] == type)
            {
                m_OrderOffers.RemoveAt(i);
                m_OrderOffers.Add(type);
                break;
            }
        }
    }

    public void ShowOrderOffer()
    {
        // Rotates the front entry to the back before showing it, so the next timer tick moves on
        // to the next type even if this offer is refused by the cooldown or a block.
        TypeOffer type = m_OrderOffers[0];
        m_OrderOffers.RemoveAt(0);
        m_OrderOffers.Add(type);
        ShowOffer(type);
    }

    /// <summary>
    /// Показать предложение
    /// </summary>
    /// <param name="forceOffer">показать все равно</param>
    public void ShowOffer(TypeOffer type, bool ignoreCommonTimer = false, bool forceOffer = false)
    {
        // Main entry point for the game-event handlers. It chooses the review or ad channel, or a
        // hint-or-offer message type, and falls back when the first choice cannot be shown.
        if (m_Block) return;

        if (forceOffer)
        {
            // A forced offer always skips the shared cooldown as well.
            ignoreCommonTimer = true;
        }

        // Without an override, nothing is shown until m_TimeBetweenOffers has ended.
        if (!ignoreCommonTimer && !m_TimeBetweenOffers.CheckEnd()) return;

        ShowTypeOffer showType = ShowTypeOffer.Ad;

        if (!forceOffer)
        {
            // Only unforced calls consider the review channel, and only RepairTank has a review
            // rule (see CheckRulesForReview).
            int countReview = GetCountShowOfferByReview(type);
            if (CheckRulesForReview(type, countReview))
            {
                showType = ShowTypeOffer.Review;
            }
        }

        if (showType != ShowTypeOffer.Ad)
        {
            // If the review variant cannot be shown, the same offer is retried once through the ad
            // channel.
            if (!ShowOffer(type, showType, forceOffer))
            {
                showType = ShowTypeOffer.Ad;
                ShowOffer(type, showType, forceOffer);
            }
        }
        else
        {
            TypeUserMessage messageType;
            // For types with a message-type rule, the ad-show counter is increased only when the
            // chosen variant actually appears. That counter switches later shows from the full
            // offer to the hint.
            if (GetTypeByRulesForFullScreenOffers(type, out messageType))
            {
                if (ShowOffer(type, messageType, forceOffer))
                {
                    IncrementCountShowOfferByAds(type);
                }
            }
            else
            {
                // Types without a message-type rule (gifts, tank repair) go straight to the ad
                // channel.
                ShowOffer(type, showType, forceOffer);
            }
        }
    }

    #region Rules for show in offer

    bool CheckRulesForReview(TypeOffer type, int count)
    {
        switch (type)
        {
            case TypeOffer.RepairTank:
                // Reads the persistent review flag stored under the type's name, e.g.
                // "OfferByReview" + "RepairTank", defaulting to 0 when it is missing.
                return RulesTank(count, GetOfferByReview(type.ToString()));
        }
        return false;
    }

    /// <summary>
    /// Chooses the message style for the ad channel. Returns false for types with no rule, leaving
    /// typeMessage as None.
    /// </summary>
    bool GetTypeByRulesForFullScreenOffers(TypeOffer type, out TypeUserMessage typeMessage)
    {
        typeMessage = TypeUserMessage.None;
        switch (type)
        {
            case TypeOffer.FillHealth:
                // With no first-aid kits, the first time gives the full Offer (ad count 0) and
                // every later time a Hint (count 1 or more). With kits in stock it is always a
                // Hint.
                if (KitControl.I.FirstAidKitCount <= 0)
                {
                    if (CheckGreateOrEqualCountShowOfferByAds(type, 1))
                    {
                        typeMessage = TypeUserMessage.Hint;
                    }
                    else
                    {
                        typeMessage = TypeUserMessage.Offer;
                    }
                }
                else
                {
                    typeMessage = TypeUserMessage.Hint;
                }
                return true;

            case TypeOffer.FillArmor:

                if (KitControl.I.ArmorKitCount <= 0)
                {
                    if (CheckGreateOrEqualCountShowOfferByAds(type, 1))
                    {
                        typeMessage = TypeUserMessage.Hint;
                    }
                    else
                    {
                        typeMessage = TypeUserMessage.Offer;
                    }
                }
                else
                {
                    typeMessage = TypeUserMessage.Hint;
                }
                return true;

            case TypeOffer.RepairCar:
                if (KitControl.I.RepairKitCount <= 0)
                {
                    if (CheckGreateOrEqualCountShowOfferByAds(type, 1))
                    {
                        typeMessage = TypeUserMessage.Hint;
                    }
                    else
                    {
                        typeMessage = TypeUserMessage.Offer;
                    }
                }
                else
                {
                    typeMessage = TypeUserMessage.Hint;
                }
                return true;

            case TypeOffer.RemoveCrimeLevel:
                // The police and ammo offers ignore kit counts: a full Offer only while the
                // ad-show count is 0, a Hint afterwards.
                if (CheckGreateOrEqualCountShowOfferByAds(type, 1))
                {
                    typeMessage = TypeUserMessage.Hint;
                }
                else
                {
                    typeMessage = TypeUserMessage.Offer;
                }
                return true;

            case TypeOffer.FillAmmo:
                if (CheckGreateOrEqualCountShowOfferByAds(type, 1))
                {
                    typeMessage = TypeUserMessage.Hint;
                }
                else
                {
                    typeMessage = TypeUserMessage.Offer;
                }
                return true;

            default:
                return false;
        }
    }

    #endregion


    void InitOffers()
    {
    }

    /// <summary>
    /// Review is allowed only while the session count is below the configured limit and the
    /// persistent flag is still 0; e.g. count 0 and flag 0 with the default limit of 1 gives true.
    /// </summary>
    bool RulesTank(int count, int used)
    {
        return count < countReviewForRepairTank && used < 1; // 1 раз смотреть, если больше - 1 раза на экране
    }

    #endregion

    #region State real count for show offers with full ads

    /// <summary>
    /// Per-type show counts; being a struct, it is read, changed and written back into the
    /// dictionary by each setter below.
    /// </summary>
    struct CountOffers
    {
        public int CountByReview;
        public int CountByAds;
    }

    static Dictionary<int, CountOffers> countShowOffers;

    /// <summary>
    /// The ad-path rules call this with 1, so it turns true after the first successful message-type
    /// show of that offer.
    /// </summary>
    bool CheckGreateOrEqualCountShowOfferByAds(TypeOffer type, int count)
    {
        return GetCountShowOfferByAds(type) >= count;
    }

    int GetCountShowOfferByAds(TypeOffer type)
    {
        return countShowOffers[(int)type].CountByAds;
    }

    void SetCountShowOfferByReview(TypeOffer type, int value)
    {
        // Copying the struct out and storing it back is required because modifying a struct
        // dictionary value in place is not allowed.
        var data = countShowOffers[(int)type];
        data.CountByReview = value;
        countShowOffers[(int)type] = data;
    }

    int GetCountShowOfferByReview(TypeOffer type)
    {
        return countShowOffers[(int)type].CountByReview;
    }

    void IncrementCountShowOfferByReview(TypeOffer type)
    {
        var data = countShowOffers[(int)type];
        data.CountByReview++;
        countShowOffers[(int)type] = data;
    }

    void IncrementCountShowOfferByAds(TypeOffer type)
    {
        var data = countShowOffers[(int)type];
        data.CountByAds++;
        countShowOffers[(int)type] = data;
    }


    /// <summary>
    /// Persists under "OfferByReview" plus the key in PlayerPrefs, so the value survives restarts,
    /// unlike the static counters.
    /// </summary>
    void SetOfferByReview(string key, int value)
    {
        PlayerPrefs.SetInt("OfferByReview" + key, value);
    }

    int GetOfferByReview(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt("OfferByReview" + key, defaultValue);
    }

    #endregion

    #region Health get

    /// <summary>
    /// Stage reported through ShowOfferEvent: Show when an offer appears, Accept or Cancel from its
    /// callbacks.
    /// </summary>
    public enum EventType
    {
        None, Show, Cancel, Accept
    }

    #region Args

    /// <summary>
    /// Payload of ShowOfferEvent. Ads carries the ad result for Accept and stays None otherwise.
    /// </summary>
    public struct Args
    {
        public EventType Event;
        public TypeOffer Type;
        public ShowTypeOffer ShowType;
        public UserMessages.TypeUserMessage MessageType;
        public AdStateResult Ads;

        public Args(EventType _event, TypeOffer type, ShowTypeOffer showType, UserMessages.TypeUserMessage messageType, AdStateResult ads = AdStateResult.None)
        {
            Event = _event;
            Type = type;
            ShowType = showType;
            MessageType = messageType;
            Ads = ads;
        }
    }

    #endregion


    /// <summary>
    /// Args of the last shown offer; CallCacheEventEvent changes only Event and Ads, so Accept and
    /// Cancel report the type of that last offer.
    /// </summary>
    Args m_CacheArgs = new Args();

    /// <summary>
    /// Listeners receive one Show event per successful show, plus Accept or Cancel events built
    /// from the cached args.
    /// </summary>
    public event System.Action<Args> ShowOfferEvent;

    void InitHints()
    {
        // -1 means no hint timer is running; isHint relies on this marker.
        id_ActionHint = -1;
        if (UIUserHintMessagePanel)
        {
            // When the hint panel closes for any reason, the pending auto-hide timer is stopped
            // through its id.
            UIUserHintMessagePanel.OnActive += (int id, bool arg) =>
            {
                if (!arg)
                {
                    TimerController.StaticStopTimer(ref id_ActionHint);
                }
            };
        }
        // Runs when a hint's display time ends: it hides hint messages, drops hints from the
        // tracking list and clears the timer id.
        ActionHint = () =>
        {
            ManagerUserMessages.Hide(TypeUserMessage.Hint);
            DeactiveLastOffers(TypeUserMessage.Hint);
            id_ActionHint = -1;
        };
    }

    Action ActionHint;

    int id_ActionHint;

    void InitEvents()
    {
        PlayerController.I.PlayerTarget.LifeControl.ChangeHealth += OnChangeHealth;
        PlayerController.I.PlayerTarget.LifeControl.ChangeArmor += OnChangeArmorCommon;

        // The enter and exit callbacks drive the vehicle repair logic; the control is built and
        // activated here.
        PlayerVehicleInOutControl enterControl = new PlayerVehicleInOutControl(OnSeatVehicle, OnOutVehicle);
        enterControl.Active(true);

        PlayerController.I.ControlWeapon.ChangeCurrentWeaponData += OnChangeCurrentWeaponData;
        ControllerMiscPolice.I.Change += OnChangePoliceMisc;
        // Starts the gift rotation timer right away with the default delay.
        SetOrderOffer();
    }

    /// <summary>
    /// Shows any available ad, forced, and reports the outcome to res; reward callbacks act only on
    /// AdStateResult.Finish.
    /// </summary>
    void AdForReward(Action<AdStateResult> res)
    {
        AdGenerator.Static_ShowAnyAD(force: true, what: 2, callback: res);
    }

    /// <summary>
    /// Passed to every ad-based builder through AddLimited.
    /// </summary>
    bool CheckAd()
    {
        return AdGenerator.Static_CanShowAnyAD();
    }

    #region Methods for call



    bool CheckPlayerInVehicle(int categoryVeh, int kind)
    {
        // False when the player is not in a vehicle, because CheckVehicle rejects null.
        return CheckVehicle(PlayerController.I.VehicleControl.GetVehicle(), categoryVeh, kind);
    }

    bool CheckVehicle(VehicleInfo veh, int categoryVeh, int kind)
    {
        return veh != null && veh.CheckID(categoryVeh, kind);
    }

    bool VehicleIsTank(VehicleInfo veh)
    {
        // A tank is recognised by category 0 and the Tank kind.
        return CheckVehicle(veh, 0, (int)VGroupKindVehicle.Tank);
    }

    bool PoliceStarsIsGreateOrEqual(int count)
    {
        return ControllerMiscPolice.I.Stars >= count;
    }

    bool PoliceStarsIsMax(int stars)
    {
        // True only when the police star count is exactly 5.
        return ControllerMiscPolice.I.Stars == 5;
    }

    #endregion

    void CallCacheEventEvent(EventType _event, AdStateResult ads = AdStateResult.None)
    {
        // Writes into the cached args, so the next Accept or Cancel starts from the values the
        // last CallEvent stored.
        m_CacheArgs.Event = _event;
        m_CacheArgs.Ads = ads;
        if (ShowOfferEvent != null)
        {
            ShowOfferEvent(m_CacheArgs);
        }
    }

    void CallEvent(Args args)
    {
        // Caching before raising keeps m_CacheArgs matched to the offer just shown, even if a
        // listener shows another offer during the call.
        m_CacheArgs = args;
        if (ShowOfferEvent != null)
        {
            ShowOfferEvent(args);
        }
    }

    bool isHint
    {
        get
        {
            // True while a hint auto-hide timer is pending.
            return id_ActionHint != -1;
        }
    }

    void InitChangeHealth()
    {
        // Index 0 holds the timed hint and index 1 the full offer; both share the same accept and
        // cancel callbacks.
        OfferControl[] offer = new OfferControl[2];

        Action onAccept = () =>
        {
            AdForReward(arg =>
            {
                // Health is restored only after a finished ad, but an Accept event is raised for
                // every ad result so listeners can see failures.
                if (arg == AdStateResult.Finish)
                {
                    PlayerController.I.PlayerTarget.LifeControl.SetMaxHealth();
                }
                CallCacheEventEvent(EventType.Accept, arg);
            });
        };

        Action onCancel = () =>
        {
            CallCacheEventEvent(EventType.Cancel);
        };

        TypeOffer type = TypeOffer.FillHealth;
        ShowTypeOffer showType = ShowTypeOffer.Ad;

        {
            // Hint variant: ad channel, gated through CheckAd, with its own period, shown for
            // m_TimeViewHint seconds.
            var builder = new OffersBuilder(type, showType, TypeUserMessage.Hint)
                    .AddEventStrings("Мало хп", "Восстановление хп")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodHP);

            offer[0] = builder
                    .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserHintMessageControllerParams()
                    {
                        UIParams = new UserMessageUIParams() { isAccept = true, main = "+ 100%", mainSprite = SpriteData.I.Health, IgnoreMainOnly = true },
                        OnAccept = onAccept,
                        OnCancel = onCancel,
                        ShowTime = m_TimeViewHint
                    }))

                    .Build();
        }
        {
            // Full offer variant on the same ad channel; the text follows the StaticData.RUL
            // language switch.
            var builder = new OffersBuilder(type, showType, TypeUserMessage.Offer)
                    .AddEventStrings("Мало хп", "Восстановление хп")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodHP);

            offer[1] = builder
                    .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                    {
                        UIParams = new UserOfferMessageUIParams() { Type = type, ShowType = showType, MainText = StaticData.RUL ? "Мало здоровья. Восстановить? " : "HP Low. To recover?" },
                        OnAccept = onAccept,
                        OnCancel = onCancel
                    }))
                    .Build();
        }

        // Stored under the enum's integer value, which is the key ShowOffer uses for FillHealth.
        Register((int)type, offer);
    }

    void OnChangeHealth(FloatValue value)
    {
        // Zero health is excluded so a dead player gets no offer. Example: maximum 200 at 60
        // percent gives 120, so health 100 triggers and 150 does not.
        if (value.Value > 0f && value.Value < value.Max * ProcentHPForExtraHelp / 100f)
        {
            ShowOffer(TypeOffer.FillHealth);
            OnChangeHpAndAmmo();
        }
    }

    void InitChangeArmor()
    {
        // Same layout as health: hint at index 0, full offer at index 1, both restoring armor to
        // maximum on a finished ad.
        OfferControl[] offer = new OfferControl[2];

        Action onAccept = () =>
        {
            AdForReward(arg =>
            {
                if (arg == AdStateResult.Finish)
                {
                    PlayerController.I.PlayerTarget.LifeControl.SetMaxArmor();
                }
                CallCacheEventEvent(EventType.Accept, arg);
            });
        };

        Action onCancel = () =>
        {
            CallCacheEventEvent(EventType.Cancel);
        };

        TypeOffer type = TypeOffer.FillArmor;
        ShowTypeOffer showType = ShowTypeOffer.Ad;

        {
            var builder = new OffersBuilder(type, showType, TypeUserMessage.Hint)
                    .AddEventStrings("Мало брони", "Восстановление брони")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodArmor);

            offer[0] = builder
                    .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserHintMessageControllerParams()
                    {
                        UIParams = new UserMessageUIParams() { isAccept = true, main = "+ 100%", mainSprite = SpriteData.I.Armor },
                        OnAccept = onAccept,
                        OnCancel = onCancel,
                        ShowTime = m_TimeViewHint
                    }))

                    .Build();
        }
        {
            var builder = new OffersBuilder(type, showType, TypeUserMessage.Offer)
                    .AddEventStrings("Мало брони", "Восстановление брони")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodArmor);

            offer[1] = builder
                    .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                    {
                        UIParams = new UserOfferMessageUIParams() { Type = type, ShowType = showType, MainText = StaticData.RUL ? "Мало брони. Восстановить? " : "Armor Low. To recover?" },
                        OnAccept = onAccept,
                        OnCancel = onCancel
                    }))
                    .Build();
        }

        Register((int)type, offer);
    }

    void OnChangeArmorCommon(FloatValue value)
    {
        // Example: maximum 100 at 30 percent gives 30, so armor 20 triggers; zero armor is
        // excluded.
        if (value.Value > 0f && value.Value < value.Max * ProcentArmorForExtraHelp / 100f)
        {
            ShowOffer(TypeOffer.FillArmor);
        }
    }

    void InitChangeAmmo()
    {
        // Hint at 0 and offer at 1; a finished ad adds one clip to every weapon through
        // OnActivationAmmo.
        OfferControl[] offer = new OfferControl[2];

        Action onAccept = () =>
        {
            AdForReward(arg =>
            {
                if (arg == AdStateResult.Finish)
                {
                    OnActivationAmmo();
                }
                CallCacheEventEvent(EventType.Accept, arg);
            });
        };

        Action onCancel = () =>
        {
            // Cancelling resets the remembered weapon to fists.
            idWeaponFromAmmo = WeaponsKinds.Fists;
            CallCacheEventEvent(EventType.Cancel);
        };

        TypeOffer type = TypeOffer.FillAmmo;
        ShowTypeOffer showType = ShowTypeOffer.Ad;

        {
            var builder = new OffersBuilder(type, showType, TypeUserMessage.Hint)
                    .AddEventStrings("Мало патронов", "Добавление патронов")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodAmmo);

            offer[0] = builder
                    .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserHintMessageControllerParams()
                    {
                        UIParams = new UserMessageUIParams() { isAccept = true, main = StaticData.RUL ? "+1 обойма ко всему оружию" : "+1 cages for all weapons", mainSprite = SpriteData.I.Ammo, IgnoreMainOnly = true },
                        OnAccept = onAccept,
                        OnCancel = onCancel,
                        ShowTime = m_TimeViewHint
                    }))

                    .Build();
        }
        {
            var builder = new OffersBuilder(type, ShowTypeOffer.Ad, TypeUserMessage.Offer)
                    .AddEventStrings("Мало патронов", "Добавление патронов")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodAmmo);

            offer[1] = builder
                    .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                    {
                        UIParams = new UserOfferMessageUIParams() { Type = type, ShowType = ShowTypeOffer.Ad, MainText = StaticData.RUL ? "+1 обойма ко всему оружию" : "+1 cages for all weapons" },
                        OnAccept = onAccept,
                        OnCancel = onCancel
                    }))
                    .Build();
        }

        Register((int)type, offer);
    }

    void OnChangeCurrentWeaponData()
    {
        // Runs on every change of the current weapon's data, so the check also fires on weapon
        // switches.
        OnChangeAmmo(PlayerController.I.ControlWeapon.CurrentWeapon);
    }

    void OnActivationAmmo()
    {
        PlayerController.I.ControlWeapon.AddWeaponAllCages(1);
    }

    bool CheckCountAmmoIsZero(GlobalWeapon weapon)
    {
        // A null weapon never triggers; only a total ammo count of zero or less does.
        return weapon != null && weapon.Ammo.FullAmmo <= 0;
    }

    void OnChangeAmmo(GlobalWeapon weapon)
    {
        if(CheckCountAmmoIsZero(weapon))
        {
            // Remembers which weapon type ran dry before the ammo offer is requested.
            idWeaponFromAmmo = PlayerController.I.ControlWeapon.CurrentTypeWeapon;
            ShowOffer(TypeOffer.FillAmmo);
            OnChangeHpAndAmmo(true);
        }
    }

    Args GetShowArgs(OfferControl offer)
    {
        // Show events always carry AdStateResult.None.
        return GetCommonArgs(offer, EventType.Show);
    }

    Args GetCommonArgs(OfferControl offer, EventType _event, AdStateResult ads = AdStateResult.None)
    {
        // Copies type, channel and message type from the offer itself, so the event matches the
        // variant that was actually shown.
        return new Args()
        {
            Event = _event,
            Type = offer.Type,
            ShowType = offer.ShowType,
            MessageType = offer.MessageType,
            Ads = ads
        };
    }

    Args GetCommonArgs(EventType _event, TypeOffer type, ShowTypeOffer showType, TypeUserMessage messageType, AdStateResult ads = AdStateResult.None)
    {
        return new Args()
        {
            Event = _event,
            Type = type,
            ShowType = showType,
            MessageType = messageType,
            Ads = ads
        };
    }

    #region Test

    [ContextMenu("FFFF")]
    void FFFF()
    {
        ShowOffer(TypeOffer.FillArmor, false, false);
    }

    #endregion

    #endregion

    #region Police stars

    /// <summary>
    /// Handle of the 10-second police wait; m_StartWaitPoliceStars tells whether it is pending.
    /// </summary>
    Coroutine m_CoroutinePoliceStars;

    bool m_StartWaitPoliceStars;

    [ContextMenu("TestStars")]
    void TestStars()
    {
        // Editor test that sets the star count to 5, which drives the police-change handler.
        ControllerMiscPolice.I.Stars = 5;
    }

    void InitPoliceStars()
    {
        Action onAccept = () =>
        {
            AdForReward(arg =>
            {
                if (arg == AdStateResult.Finish)
                {
                    ControllerMiscPolice.I.Stars = 0;
                }
                CallCacheEventEvent(EventType.Accept, arg);
            });
        };

        Action onCancel = () =>
        {
            CallCacheEventEvent(EventType.Cancel);
        };

        // A single full offer with no first event string; a finished ad clears all stars.
        var builder = new OffersBuilder(TypeOffer.RemoveCrimeLevel, ShowTypeOffer.Ad, TypeUserMessage.Offer)
                    .AddEventStrings(null, "Снятие копов")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodPoliceStar);

        var offer = builder
                .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                {
                    UIParams = new UserOfferMessageUIParams() { Type = TypeOffer.RemoveCrimeLevel, ShowType = ShowTypeOffer.Ad, MainText = StaticData.RUL ? "Подкуп полиции" : "Police bribe" },
                    OnAccept = onAccept,
                    OnCancel = onCancel
                }))
                .Build();

        // This offer is registered under key 0.
        Register(0, new OfferControl[] { offer });
    }

    void OnChangePoliceMisc(object sender, PoliceMiscEventArgs args)
    {
        // Only level changes matter: three or more stars starts a wait, fewer cancels it.
        if (args.ChangeLevel)
        {
            bool state = PoliceStarsIsGreateOrEqual(3);
            WaitForPoliceStars(state);

        }
    }

    void WaitForPoliceStars(bool state)
    {
        if (state)
        {
            // The flag stops repeated level changes from restarting the wait, so the offer appears
            // 10 seconds after the first time three stars are reached.
            if (!m_StartWaitPoliceStars)
            {
                m_StartWaitPoliceStars = true;
                m_CoroutinePoliceStars = StartCoroutine(Wait(10, () =>
                {
                    m_StartWaitPoliceStars = false;
                    // Goes through the common-timer path, so the cooldown and blocks can still
                    // stop the offer when the wait ends.
                    ShowOffer(TypeOffer.RemoveCrimeLevel);
                }));
            }
        }
        else
        {
            if (m_StartWaitPoliceStars)
            {
                // Clearing the flag before stopping lets a later rise to three stars start a fresh
                // wait.
                m_StartWaitPoliceStars = false;
                StopCoroutine(m_CoroutinePoliceStars);
                m_CoroutinePoliceStars = null;
            }
        }
    }

    #endregion

    #region Repair vehicle

    /// <summary>
    /// Handle of the 1.5-second repair wait; m_StartWaitRepair tells whether it is pending.
    /// </summary>
    Coroutine m_CoroutineRepairVeh;

    bool m_StartWaitRepair;

    /// <summary>
    /// Vehicle the player currently sits in, whose health changes feed the repair offer; it is null
    /// on foot.
    /// </summary>
    VehicleInfo curVeh;

    void InitRepairVehicle()
    {
        OfferControl[] offer = new OfferControl[2];
        OffersBuilder builder;

        {
            TypeOffer type = TypeOffer.RepairTank;
            ShowTypeOffer showType = ShowTypeOffer.Ad;

            Action onAccept = () =>
            {
                AdForReward(arg =>
                {
                    if (arg == AdStateResult.Finish)
                    {
                        OnActivationRepairVehicle(0.5f);
                    }
                    CallCacheEventEvent(EventType.Accept, arg);
                });
            };

            Action onCancel = () =>
            {
                CallCacheEventEvent(EventType.Cancel);
            };

            // Tank repair on the ad channel restores 50 percent; a review variant for the tank
            // follows.
            builder = new OffersBuilder(type, showType, TypeUserMessage.Offer)
                    .AddEventStrings("Танк горит", "Починка танка")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodRepair);

            offer[0] = builder
                .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                {
                    UIParams = new UserOfferMessageUIParams() { Type = type, ShowType = showType, MainText = StaticData.RUL ? "Починить(50%)" : "Repair(50%)" },
                    OnAccept = onAccept,
                    OnCancel = onCancel
                }))
                .Build();

            showType = ShowTypeOffer.Review;

            var builderReview = builder
                                    .Init(type, showType, TypeUserMessage.Offer)
                                    .AddEventStrings("Танк горит", "Починка танка")
                                    .AddLimited(null)
                                    .AddPeriod(periodRepair);

            builderReview
                .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                {
                    UIParams = new UserOfferMessageUIParams() { Type = type, ShowType = showType, MainText = StaticData.RUL ? "Починить(100%)" : "Repair(100%)" },
                    OnAccept = () => { },
                    OnCancel = () => { }
                }));

            offer[1] = builder.Build();
        }
        // A fresh array receives the two RepairCar entries (hint at 0, offer at 1), and this is
        // the array passed to Register.
        offer = new OfferControl[2];
        {
            Action onAccept = () =>
            {
                AdForReward(arg =>
                {
                    if (arg == AdStateResult.Finish)
                    {
                        OnActivationRepairVehicle();
                    }
                    CallCacheEventEvent(EventType.Accept, arg);
                });
            };

            Action onCancel = () =>
            {
                CallCacheEventEvent(EventType.Cancel);
            };

            // The same builder instance is reinitialised for each variant and built before the
            // next Init.
            builder.Init(TypeOffer.RepairCar, ShowTypeOffer.Ad, TypeUserMessage.Hint)
                    .AddEventStrings("Транспорт горит", "Починка транспорта")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodRepair);

            builder
                    .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserHintMessageControllerParams()
                    {
                        UIParams = new UserMessageUIParams() { isAccept = true, main = StaticData.RUL ? "Починить транспорт" : "Repair vehicle",
                            accept = " ", acceptSprite = SpriteData.I.RepairKit, IgnoreMainOnly = true
                        },
                        OnAccept = onAccept,
                        OnCancel = onCancel,
                        ShowTime = m_TimeViewHint
                    }));

            offer[0] = builder.Build();
        }
        {
            Action onAccept = () =>
            {
                AdForReward(arg =>
                {
                    if (arg == AdStateResult.Finish)
                    {
                        OnActivationRepairVehicle();
                    }
                    CallCacheEventEvent(EventType.Accept, arg);
                });
            };

            Action onCancel = () =>
            {
                CallCacheEventEvent(EventType.Cancel);
            };

            builder.Init(TypeOffer.RepairCar, ShowTypeOffer.Ad, TypeUserMessage.Offer)
                    .AddEventStrings("Транспорт горит", "Починка транспорта")
                    .AddLimited(CheckAd)
                    .AddPeriod(periodRepair);

            builder
                .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                {
                    UIParams = new UserOfferMessageUIParams() { Type = TypeOffer.RepairCar, ShowType = ShowTypeOffer.Ad, MainText = StaticData.RUL ? "Починить транспорт" : "Repair vehicle" },
                    OnAccept = onAccept,
                    OnCancel = onCancel
                }));

            offer[1] = builder.Build();
        }

        // The car repair variants are registered under key 1.
        Register(1, offer);
    }

    void OnActivationRepairVehicle(float procentRepair = 1)
    {
        // No effect after leaving the vehicle, since the exit handler clears curVeh.
        if (curVeh == null)
        {
            return;
        }

        if (curVeh.LinkToController != null)
        {
            // Reads the controller's current output, sets repairNow and feeds it back as input, so
            // the vehicle controller sees the repair request.
            var inputData = curVeh.LinkToController.GetOutput();
            inputData.repairNow = true;
            curVeh.LinkToController.SetInput(inputData);
        }

        curVeh.LifeControl.SetDefault();
    }

    void OnSeatVehicle(VehicleInfo veh)
    {
        // Detaches from the previous vehicle and cancels any pending repair wait before switching,
        // so only the new vehicle's damage can schedule an offer.
        if (curVeh != null)
        {
            curVeh.LifeControl.Change -= OnChangeHealthVehicle;
            curVeh = null;
        }
        WaitForRepair(false);

        // A null vehicle leaves the player with no tracked vehicle.
        if (veh == null)
            return;

        if (veh != null)
        {
            curVeh = veh;
            // Removing before adding keeps the health handler from being attached twice if the
            // same vehicle is entered again.
            veh.LifeControl.Change -= OnChangeHealthVehicle;
            veh.LifeControl.Change += OnChangeHealthVehicle;

            if (VehicleIsTank(veh))
            {
                // Entering a tank cancels a pending police-star offer; OnSeatTank also blocks that
                // offer while the player is in the tank.
                WaitForPoliceStars(false);
            }
        }
    }

    void OnOutVehicle(VehicleInfo veh)
    {
        if (curVeh != null)
        {
            curVeh.LifeControl.Change -= OnChangeHealthVehicle;
            VehicleInfo veCur = curVeh;
            curVeh = null;
            // If the vehicle left behind is dead, the method returns here, so the pending wait and
            // any shown repair offer are left as they are.
            if (!veCur.LifeControl.Lived) return;
        }
        WaitForRepair(false);

        // After leaving a living vehicle, any shown car repair message is hidden and dropped from
        // tracking.
        DeactiveOffer(TypeOffer.RepairCar);
    }

    bool CanShowOffer(TypeOffer type)
    {
        // Currently lets every type through, so CanShowVehicleRepair is always true.
        return true;
    }

    bool CanShowVehicleRepair()
    {
        return CanShowOffer(TypeOffer.RepairCar) || 
            CanShowOffer(TypeOffer.RepairTank);
    }

    void ShowVehicleRepair()
    {
        if (curVeh == null)
        {
            return;
        }

        // Uses the common-timer path unforced, so the cooldown and the hint-or-offer rules for
        // RepairCar apply.
        ShowOffer(TypeOffer.RepairCar, false, false);
    }

    void OnChangeHealthVehicle(UnityEngine.MonoBehaviour sender, LifeArgs args)
    {
        // Damage reports are acted on only when the sender implements ILifeControl.
        ILifeControl life = sender as ILifeControl;
        if(life != null)
        {
            var hp = args.Health;
            // Low health starts the wait and any other value cancels it; e.g. 250 of 1000 at 30
            // percent schedules an offer, while 0 or 400 cancels.
            WaitForRepair(hp.Value > 0 && hp.Value < (hp.Max * ProcentHPVehicleForExtraHelp / 100));
        }
    }


    IEnumerator Wait(float timer, Action act)
    {
        // Waits in scaled time, so the callback is delayed while the game is paused.
        yield return new WaitForSeconds(timer);
        if (act != null)
        {
            act();
        }
    }

    void WaitForRepair(bool state)
    {
        if (state)
        {
            // A burst of damage events starts only one wait; after 1.5 seconds the flag clears and
            // the repair offer is tried.
            if (!m_StartWaitRepair)
            {
                m_StartWaitRepair = true;
                m_CoroutineRepairVeh = StartCoroutine(Wait(1.5f, () =>
                {
                    m_StartWaitRepair = false;
                    ShowVehicleRepair();
                }));
            }
        }
        else
        {
            if (m_StartWaitRepair)
            {
                // Clearing the flag before stopping lets the next low-health event start a new
                // wait.
                m_StartWaitRepair = false;
                StopCoroutine(m_CoroutineRepairVeh);
                m_CoroutineRepairVeh = null;
            }
        }
    }
    #endregion

    #region HealthAndAmmo (Кровать)

    void OnActiveHealthAndAmmo(bool state)
    {
        // Only a true state adds clips.
        if (state)
        {
            OnActivationAmmo();
        }
    }

    /// <summary>
    /// Weapon type that ran out of ammo, set when the ammo offer is requested and reset to fists on
    /// cancel.
    /// </summary>
    WeaponsKinds idWeaponFromAmmo;
    void OnChangeHpAndAmmo(bool isAmmoCall = false)
    {
    }

    void InitChangeHpAndAmmo()
    {
        // The accept and cancel actions here are empty, so accepting this offer grants nothing by
        // itself.
        Action onAccept = () => { };

        Action onCancel = () => { };

        TypeOffer typeOffer = TypeOffer.FillHpAndAmmo;

        // A single combined offer whose module carries both hint parameters and dialog parameters;
        // its message type comes from the inspector.
        UserMessages.OfferControl offer = new OffersBuilder(typeOffer, ShowTypeOffer.Ad, m_MsgTypeChangeHealthAndAmmo)
                .AddEventStrings("Мало хп и патронов", "Восстановление хп и пополнение патронов")
                .AddLimited(CheckAd)
                .AddPeriod(periodHpAndAmmo)
                .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserHintMessageControllerParams()
                {
                    UIParams = new UserMessageUIParams() { isAccept = true, mainSprite = SpriteData.I.FirstAidKit },
                    OnAccept = onAccept,
                    OnCancel = onCancel,
                    ShowTime = m_TimeViewHint
                }).Add(new UserDialogMessageParams()
                {
                    UIParams = new UserMessageUIParams() {
                        isAccept = true,
                        main = StaticData.RUL ? "Восстановить здоровье и получить обойм(+1)" : "Full Health and get cages(+1)",
                        cancel = StaticData.RUL ? "Отмена" : "Cancel",
                        accept = StaticData.RUL ? "Пополнить" : "Accept",
                        cancelSprite = null,
                        IsADS = true, acceptSprite = SpriteData.I.AdVideoWatch
                    },
                    OnAccept = onAccept,
                    OnCancel = onCancel
                })
                )    
                .Build();

        Register((int)typeOffer, new OfferControl[] { offer });
    }

    #endregion

    #region Order Gift

    int m_IDGiftTimer = TimerController.NULL_ID;

    /// <summary>
    /// Restarts the gift timer, creating it if needed. A negative time means the default of
    /// periodOrderOffer plus one second.
    /// </summary>
    public void SetOrderOffer(float time = -1)
    {
        if (time < 0)
        {
            time = periodOrderOffer + 1;
        }
        TimerController.StaticUpdateTimer(ref m_IDGiftTimer, time, () =>
        {
            // The id is cleared before the next gift is shown, so a SetOrderOffer call made during
            // the show creates a new timer.
            m_IDGiftTimer = TimerController.NULL_ID;
            ShowOrderOffer();
        }, resetCurTime: true, createIfNone: true);
    }


    void InitOrderGift()
    {
        // The same two variables are reassigned for each gift, and each lambda is captured by the
        // offer built right after it.
        Action onAccept;
        Action onCancel;

        onAccept = () =>
        {
            AdForReward(arg =>
            {
                if (arg == AdStateResult.Finish)
                {
                    // The lootbox is created only for a finished ad; whatever the result, the type
                    // is moved to the back and the gift timer restarted.
                    LootBoxControl.Static_CreateLootBox(0);
                }
                // ShowOrderOffer has already moved this type to the back, so this call mainly
                // matters for shows that started elsewhere.
                SetToEndOrderOffer(TypeOffer.GetLootbox);
                SetOrderOffer();
                CallCacheEventEvent(EventType.Accept, arg);
            });
        };

        onCancel = () =>
        {
            CallCacheEventEvent(EventType.Cancel);

            SetToEndOrderOffer(TypeOffer.GetLootbox);
            SetOrderOffer();
        };

        TypeOffer typeOffer = TypeOffer.GetLootbox;
        ShowTypeOffer showType = ShowTypeOffer.Ad;

        UserMessages.OfferControl offer = new OffersBuilder(typeOffer, showType, TypeUserMessage.Offer)
                .AddEventStrings("Получить подарок", "Получение подарка")
                .AddLimited(CheckAd)
                .AddPeriod(periodOrderOffer)
                .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                {
                    UIParams = new UserOfferMessageUIParams() { Type = typeOffer, ShowType = showType, MainText = StaticData.RUL ? "Получите подарок" : "Get gift" },
                    OnAccept = onAccept,
                    OnCancel = onCancel
                }))
                .Build();

        Register((int)typeOffer, new OfferControl[] { offer });

        // Helicopter gift: same accept and cancel pattern, creating a flying vehicle and seating
        // the player on a finished ad.
        onAccept = () =>
        {
            AdForReward(arg =>
            {
                if (arg == AdStateResult.Finish)
                {
                    BonusStaticData.CreateVehicleAndSeatIt(CategoryVehicle.FLY, 4);
                }
                SetToEndOrderOffer(TypeOffer.GetHelicopter);
                SetOrderOffer();
                CallCacheEventEvent(EventType.Accept, arg);
            });
        };

        onCancel = () =>
        {
            CallCacheEventEvent(EventType.Cancel);

            SetToEndOrderOffer(TypeOffer.GetHelicopter);
            SetOrderOffer();
        };

        typeOffer = TypeOffer.GetHelicopter;

        offer = new OffersBuilder(typeOffer, showType, TypeUserMessage.Offer)
                .AddEventStrings("Получить вертолет", "Получение вертолета")
                .AddLimited(CheckAd)
                .AddPeriod(periodOrderOffer)
                .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                {
                    UIParams = new UserOfferMessageUIParams() { Type = typeOffer, ShowType = showType, MainText = StaticData.RUL ? "Получите боевой вертолет Apoche" : "Get Apoche - helicopter" },
                    OnAccept = onAccept,
                    OnCancel = onCancel
                }))
                .Build();

        Register((int)typeOffer, new OfferControl[] { offer });

        // Third gift, another flying vehicle, following the same requeue and timer-restart steps.
        onAccept = () =>
        {
            AdForReward(arg =>
            {
                if (arg == AdStateResult.Finish)
                {
                    BonusStaticData.CreateVehicleAndSeatIt(CategoryVehicle.FLY, 1);
                }
                SetToEndOrderOffer(TypeOffer.GetBath);
                SetOrderOffer();
                CallCacheEventEvent(EventType.Accept, arg);
            });
        };

        onCancel = () =>
        {
            CallCacheEventEvent(EventType.Cancel);

            SetToEndOrderOffer(TypeOffer.GetBath);
            SetOrderOffer();
        };

        typeOffer = TypeOffer.GetBath;

        offer = new OffersBuilder(typeOffer, showType, TypeUserMessage.Offer)
                .AddEventStrings("Получить квадрованну", "Получение квадрованны")
                .AddLimited(CheckAd)
                .AddPeriod(periodOrderOffer)
                .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                {
                    UIParams = new UserOfferMessageUIParams() { Type = typeOffer, ShowType = showType, MainText = StaticData.RUL ? "Получите квадро...ванну!!!" : "Get quadcopter with bath" },
                    OnAccept = onAccept,
                    OnCancel = onCancel
                }))
                .Build();

        Register((int)typeOffer, new OfferControl[] { offer });
    }


    //временное
    void InitGetTank()
    {
        // Registers a tank gift with no AddLimited predicate; a finished ad only writes a log line
        // and raises the Accept event.
        TypeOffer typeOffer = TypeOffer.GetTank;
        ShowTypeOffer showType = ShowTypeOffer.Ad;

        UserMessages.OfferControl offer = new OffersBuilder(typeOffer, showType, TypeUserMessage.Offer)
                .AddEventStrings("Получить танк", "Получение танка")
                .AddLimited(null)
                .AddPeriod(periodGetTank)
                .AddInfo(new OfferShowModule() { ShowMessage = DefaultSettingMessage }.Add(new UserOfferMessageParams()
                {
                    UIParams = new UserOfferMessageUIParams() { Type = typeOffer, ShowType = showType, MainText = StaticData.RUL ? "Получить" : "Get" },
                    OnAccept = () =>
                    {
                        AdForReward(arg =>
                        {
                            if (arg == AdStateResult.Finish)
                            {
                                Debug.LogError("Нихуя");
                            }
                            CallCacheEventEvent(EventType.Accept, arg);
                        });
                    },
                    OnCancel = () =>
                    {
                        CallCacheEventEvent(EventType.Cancel);
                    }
                }))
                .Build();


        Register((int)typeOffer, new OfferControl[] { offer});
    }

    #endregion
}
