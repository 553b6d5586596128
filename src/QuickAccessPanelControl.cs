/*
 * Runs the quick-access bonus buttons: it decides which buttons show, what a click does, and
 * reports each outcome to listeners. UpdateMode shows or hides each button from the current mode,
 * the owned kit counts and whether an ad can be shown. OnClickhandler first checks that the bonus
 * is allowed in the current mode. It then spends an owned kit, or asks for a rewarded ad whose
 * prebuilt handler grants the reward later. Update polls ad availability into m_Ads, which both
 * gates ad requests and decides whether ad-only buttons appear, so the panel redraws whenever it
 * changes.
 */
using System;
using UnityEngine;

using Bonuses;

public class QuickAccessPanelControl : MonoSingleton<QuickAccessPanelControl>
{
    #region Events

    /// <summary>
    /// Payload of Events. Use is the success flag. AdsResult stays None for outcomes that did not
    /// go through an ad.
    /// </summary>
    public struct Args
    {
        public EventType EventType;
        public BonusTypes BonusType;
        public bool Use;
        public UseResult UseResult;
        public AdStateResult AdsResult;
    }

    public enum EventType
    {
        None,
        Use,
        Add,
    }

    /// <summary>
    /// Inner means the outcome came from owned kits or a local check, Ads means a rewarded ad, and
    /// Block means the bonus is not allowed in the current mode.
    /// </summary>
    public enum UseResult
    {
        None,
        Inner,
        Ads,
        Block,
    }

    /// <summary>
    /// Raised once per click outcome and once per ad callback. A click that needs an ad while m_Ads
    /// is false raises nothing, because CallForBonus returns early.
    /// </summary>
    public event Action<Args> Events;

    Args UseArgs(BonusTypes bonus, bool state, UseResult result, AdStateResult ads) { return CommonArgs(EventType.Use, bonus, state, result, ads); }
    Args AddArgs(BonusTypes bonus, bool state, UseResult result, AdStateResult ads) { return CommonArgs(EventType.Add, bonus, state, result, ads); }
    Args CommonArgs(EventType eventType, BonusTypes bonus, bool state, UseResult result, AdStateResult ads)
    {
        return new Args
        {
            EventType = eventType,
            BonusType = bonus,
            Use = state,
            UseResult = result,
            AdsResult = ads,
        };
    }

    void CallEvent(Args args)
    {
        // The null check lets the panel work with no subscribers.
        if (Events != null) Events(args);
    }

    #endregion

    [SerializeField] UIQuickAccessPanel m_UI;

    #region Ads

    /// <summary>
    /// Built once in Start and reused for every ad request of the same bonus, so each handler must
    /// stay stateless.
    /// </summary>
    AdsCallbackHandler m_EventsForClearPolice;
    AdsCallbackHandler m_EventsForAmmo;
    AdsCallbackHandler m_EventsForFirstAidKit;
    AdsCallbackHandler m_EventsForArmorKit;
    AdsCallbackHandler m_EventsForRepairKit;

    /// <summary>
    /// Cached result of AdGenerator.Static_CanShowAnyAD, refreshed in Update. It gates ad requests
    /// and whether buttons backed only by ads are shown.
    /// </summary>
    bool m_Ads;

    KitControl KitControl { get { return KitControl.I; } }

    #region Inner Events

    void CallEventUseAds(BonusTypes type, bool state, AdStateResult result)
    {
        CallEvent(UseArgs(type, state, UseResult.Ads, result));
    }
    void CallEventAddAds(BonusTypes type, bool state, AdStateResult result)
    {
        CallEvent(AddArgs(type, state, UseResult.Ads, result));
    }

    /// <summary>
    /// Each OnFinish grants the reward, switches off the matching offer and reports success. OnSkip
    /// and OnError grant nothing and report failure with the ad state.
    /// </summary>
    void InitEventsAdsCallback()
    {
        m_EventsForClearPolice = new AdsCallbackHandler
        {
            OnFinish = delegate
            {
                // Zero stars clears the wanted level; this is the same value CanUseClearPolice
                // tests.
                MonoSingleton<ControllerMiscPolice>.I.Stars = 0;
                ControllerOfferEvents.I.DeactiveOffer(TypeOffer.RemoveCrimeLevel);
                CallEventUseAds(BonusTypes.ClearPolice, true, AdStateResult.Finish);
            },
            OnSkip = delegate
            {
                CallEventUseAds(BonusTypes.ClearPolice, false, AdStateResult.Skip);
            },
            OnError = delegate
            {
                CallEventUseAds(BonusTypes.ClearPolice, false, AdStateResult.Error);
            },
        };
        m_EventsForAmmo = new AdsCallbackHandler
        {
            OnFinish = delegate
            {
                MonoSingleton<PlayerController>.I.ControlWeapon.AddWeaponAllCages(1);
                ControllerOfferEvents.I.DeactiveOffer(TypeOffer.FillAmmo);
                CallEventUseAds(BonusTypes.Ammo, true, AdStateResult.Finish);
            },
            OnSkip = delegate
            {
                CallEventUseAds(BonusTypes.Ammo, false, AdStateResult.Skip);
            },
            OnError = delegate
            {
                CallEventUseAds(BonusTypes.Ammo, false, AdStateResult.Error);
            },
        };
        m_EventsForFirstAidKit = new AdsCallbackHandler
        {
            OnFinish = delegate
            {
                // The ad grants one kit and then tries to use it at once. If UseFirstAidKit
                // returns false, the outcome is reported as Add with Use false, meaning the kit
                // was added to the stock rather than applied.
                KitControl.FirstAidKitCount++;
                var state = KitControl.UseFirstAidKit();
                ControllerOfferEvents.I.DeactiveOffer(TypeOffer.FillHealth);
                if (state)
                {
                    CallEventUseAds(BonusTypes.FirstAidKit, state, AdStateResult.Finish);
                }
                else
                {
                    CallEventAddAds(BonusTypes.FirstAidKit, state, AdStateResult.Finish);
                }
            },
            OnSkip = delegate
            {
                CallEventUseAds(BonusTypes.FirstAidKit, false, AdStateResult.Skip);
            },
            OnError = delegate
            {
                CallEventUseAds(BonusTypes.FirstAidKit, false, AdStateResult.Error);
            },
        };
        m_EventsForArmorKit = new AdsCallbackHandler
        {
            OnFinish = delegate
            {
                // Same add-then-use pattern as the first aid kit: a failed use is reported as Add.
                KitControl.ArmorKitCount++;
                var state = KitControl.UseArmorKit();
                ControllerOfferEvents.I.DeactiveOffer(TypeOffer.FillArmor);
                if (state)
                {
                    CallEventUseAds(BonusTypes.ArmorKit, state, AdStateResult.Finish);
                }
                else
                {
                    CallEventAddAds(BonusTypes.ArmorKit, state, AdStateResult.Finish);
                }
            },
            OnSkip = delegate
            {
                CallEventUseAds(BonusTypes.ArmorKit, false, AdStateResult.Skip);
            },
            OnError = delegate
            {
                CallEventUseAds(BonusTypes.ArmorKit, false, AdStateResult.Error);
            },
        };
        m_EventsForRepairKit = new AdsCallbackHandler
        {
            OnFinish = delegate
            {
                // Same add-then-use pattern: a failed repair is reported as Add.
                KitControl.RepairKitCount++;
                var state = KitControl.UseRepairKit();
                ControllerOfferEvents.I.DeactiveOffer(TypeOffer.RepairCar);
                if (state)
                {
                    CallEventUseAds(BonusTypes.RepairKit, state, AdStateResult.Finish);
                }
                else
                {
                    CallEventAddAds(BonusTypes.RepairKit, state, AdStateResult.Finish);
                }
            },
            OnSkip = delegate
            {
                CallEventUseAds(BonusTypes.RepairKit, false, AdStateResult.Skip);
            },
            OnError = delegate
            {
                CallEventUseAds(BonusTypes.RepairKit, false, AdStateResult.Error);
            },
        };
    }
    /// <summary>
    /// With no ad available the request is dropped silently, and no event follows.
    /// </summary>
    void CallForBonus(AdsCallbackHandler callback)
    {
        if (!m_Ads) return;

        AdGenerator.Static_ForceRewardShowAnyAD(callback);
    }

    #endregion
    #endregion

    #region Buttons State

    public enum ModeType
    {
        None,
        Vehicle,
        Character,
    }

    /// <summary>
    /// Character by default, so Start's first UpdateMode shows the on-foot buttons.
    /// </summary>
    [SerializeField] ModeType m_Mode = ModeType.Character;

    bool IsCharacterMode { get { return m_Mode == ModeType.Character; } }
    bool IsVehicleMode { get { return m_Mode == ModeType.Vehicle; } }

    /// <summary>
    /// Setting the same mode again does nothing; a real change redraws every button using the
    /// current ad availability.
    /// </summary>
    public ModeType Mode {
        get { return m_Mode; }
        set {
            if (m_Mode == value) return;

            m_Mode = value;

            UpdateMode(CanAds);
        }
    }

    /// <summary>
    /// Clearing is only offered with at least one star; otherwise the click reports an Inner
    /// failure and no ad is requested.
    /// </summary>
    bool CanUseClearPolice { get { return MonoSingleton<ControllerMiscPolice>.I.Stars > 0; } }
    bool CanUseAmmo { get { return true; } }
    bool CanUseRepairKit { get { return MonoSingleton<ControllerMiscPolice>.I.Stars > 0; } }

    /// <summary>
    /// A button is shown only when its mode allows it and either kits are owned or an ad can pay
    /// for it. Example: FirstAidKit with count 0 and ads false is hidden; with ads true it is shown
    /// via Set(0, true). A bonus with no button in the UI is ignored.
    /// </summary>
    void SetBonus(BonusTypes type,bool state,int count, bool ads = false)
    {
        var buttonUI = m_UI.GetButtonUI(type);

        if (buttonUI == null) return;

        state = state && (count > 0 || ads);

        buttonUI.Active(state);

        if (state)
        {
            buttonUI.Set(count, ads);
        }
    }

    /// <summary>
    /// Panel visibility follows the mode unless BlockActiveUI is set; the buttons are updated
    /// either way. ClearPolice and Ammo always pass count 0, so they appear only when an ad can be
    /// shown. ModeType.None leaves the buttons as they were.
    /// </summary>
    void UpdateMode(bool ads)
    {
        if(!BlockActiveUI)
        {
            m_UI.Active(m_Mode != ModeType.None);
        }

        switch (m_Mode)
        {
            case ModeType.Character:
                {
                    SetBonus(BonusTypes.ClearPolice, true, 0, ads);
                    SetBonus(BonusTypes.Ammo, true, 0, ads);
                    SetBonus(BonusTypes.FirstAidKit, true, KitControl.FirstAidKitCount, ads);
                    SetBonus(BonusTypes.ArmorKit, true, KitControl.ArmorKitCount, ads);
                    SetBonus(BonusTypes.RepairKit, false, KitControl.RepairKitCount, ads);
                } break;
            case ModeType.Vehicle:
                {
                    SetBonus(BonusTypes.ClearPolice, true, 0, ads);
                    SetBonus(BonusTypes.Ammo, false, 0, ads);
                    SetBonus(BonusTypes.FirstAidKit, false, KitControl.FirstAidKitCount, ads);
                    SetBonus(BonusTypes.ArmorKit, false, KitControl.ArmorKitCount, ads);
                    SetBonus(BonusTypes.RepairKit, true, KitControl.RepairKitCount, ads);
                } break;
            case ModeType.None:
                {

                } break;
        }
    }

    #endregion

    #region OnClickEvents

    bool CanAds { get { return m_Ads; } }

    /// <summary>
    /// A data request from the UI triggers a full redraw; a click is routed to the bonus logic.
    /// </summary>
    void OnUIEvents(UIQuickAccessPanel.Args args)
    {
        if (args.IsGetData)
        {
            UpdateMode(CanAds);
        }
        else if (args.IsClick)
        {
            OnClickhandler(args.ClickBonusType);
        }
    }


    /// <summary>
    /// Each kit bonus checks in order: the mode must allow it (else Block), then an owned kit is
    /// spent (Inner), then an ad is requested as the fallback when the count is zero.
    /// </summary>
    void OnClickhandler(BonusTypes type)
    {
        switch (type)
        {
            case BonusTypes.ClearPolice:
                {
                    // Inner

                    if (CanUseClearPolice)
                    {
                        CallForBonus(m_EventsForClearPolice);
                    }
                    else
                    {
                        CallEventUse(type, false, UseResult.Inner);
                    }
                }
                break;
            case BonusTypes.Ammo:
                {
                    //Ammo

                    if (IsCharacterMode)
                    {
                        if (CanUseAmmo)
                        {
                            CallForBonus(m_EventsForAmmo);
                        }
                        else
                        {
                            CallEventUse(type, false, UseResult.Inner);
                        }
                    }
                    // Block
                    else
                    {
                        CallEventUse(type, false, UseResult.Block);
                    }
                }
                break;
            case BonusTypes.FirstAidKit:
                {
                    // FirstAidKit

                    if (IsCharacterMode)
                    {
                        // inner
                        if (KitControl.FirstAidKitCount > 0)
                        {
                            // The Use flag of the event is whatever UseFirstAidKit returned, so a
                            // refused use still reports Inner with false.
                            var state = KitControl.UseFirstAidKit();

                            CallEventUse(type, state, UseResult.Inner);
                        }
                        // ads
                        else
                        {
                            CallForBonus(m_EventsForFirstAidKit);
                        }
                    }
                    // Block
                    else 
                    {
                        CallEventUse(type, false, UseResult.Block);
                    }
                }
                break;
            case BonusTypes.ArmorKit:
                {
                    // ArmorKit

                    if (IsCharacterMode)
                    {
                        // inner
                        if (KitControl.ArmorKitCount > 0)
                        {
                            var state = KitControl.UseArmorKit();

                            CallEventUse(type, state, UseResult.Inner);
                        }
                        // ads
                        else
                        {
                            CallForBonus(m_EventsForArmorKit);
                        }
                    }
                    // Block
                    else
                    {
                        CallEventUse(type, false, UseResult.Block);
                    }
                }
                break;
            case BonusTypes.RepairKit:
                {
                    // RepairKit

                    if (IsVehicleMode)
                    {
                        // inner
                        if (KitControl.RepairKitCount > 0)
                        {
                            var state = KitControl.UseRepairKit();

                            CallEventUse(type, state, UseResult.Inner);
                        }
                        // ads
                        else
                        {
                            CallForBonus(m_EventsForRepairKit);
                        }
                    }
                    // Block
                    else
                    {
                        CallEventUse(type, false, UseResult.Block);
                    }
                }
                break;
            default: return;
        }
    }

    /// <summary>
    /// Outcomes that involve no ad carry AdStateResult.None.
    /// </summary>
    void CallEventUse(BonusTypes type,bool state, UseResult result)
    {
        CallEvent(UseArgs(type, state, result,AdStateResult.None));
    }

    void OnClickEvent(Args args)
    {
        if (args.EventType != EventType.Use) return;


    }

    /// <summary>
    /// When a kit count changes, only that button is redrawn, using the same mode rules as
    /// UpdateMode.
    /// </summary>
    void OnKitControlEvents(KitControl.Args args)
    {
        if (args.EventType == KitControl.EventType.ChangeCount)
        {
            switch (args.BonusType)
            {
                case BonusTypes.FirstAidKit: SetBonus(args.BonusType, IsCharacterMode, KitControl.FirstAidKitCount,CanAds); break;
                case BonusTypes.ArmorKit: SetBonus(args.BonusType, IsCharacterMode, KitControl.ArmorKitCount, CanAds); break;
                case BonusTypes.RepairKit: SetBonus(args.BonusType, IsVehicleMode, KitControl.RepairKitCount, CanAds); break;
            }
        }
    }

    #endregion

    protected override void Validate()
    {
        this.FindExclusiveObject(ref m_UI);
    }

    void Start()
    {
        // The ad handlers are built before the UI subscription, so a click never reaches an unset
        // handler.
        InitEventsAdsCallback();

       
        m_UI.Events += OnUIEvents;
        KitControl.Events += OnKitControlEvents;

        // This starts with ads off, so buttons backed only by ads stay hidden until Update first
        // sees an ad available.
        UpdateMode(false);
    }

    protected override void Destroy()
    {
        KitControl.Events -= OnKitControlEvents;
    }

    /// <summary>
    /// When true, UpdateMode leaves the panel's active state alone and still updates the buttons.
    /// </summary>
    public bool BlockActiveUI { get; set; }

    /// <summary>
    /// Polled every frame, but the panel redraws only when availability flips, not on every frame.
    /// </summary>
    void Update()
    {
        var res = AdGenerator.Static_CanShowAnyAD();

        if(res != m_Ads)
        {
            m_Ads = res;
            UpdateMode(m_Ads);
        }
    }
}
