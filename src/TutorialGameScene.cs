/*
 * Scripted tutorial mission. The player starts in a closed hangar, picks up a weapon, aims and
 * fires at targets, then opens a gift that reveals a tank, after which the normal game is
 * restored. Init turns off ambient spawning and most UI, makes the player invulnerable and
 * walk-only, and hides a pre-spawned tank. Later steps run through the public activation and
 * condition methods, tutorial popup callbacks, timers and target death events. Each frame, Update
 * passes the current task data to the current mission target. OnMissionEnd undoes Init's
 * restrictions, grants ammo, saves a tutorial flag and sends the last analytics message.
 */
using System.Collections;
using System.Collections.Generic;
using Doors;
using PrilaVan;
using UnityEngine;

public class TutorialGameScene : IMission
{
    /// <summary>
    /// Used both as the teleport destination and, through its forward axis, as the initial camera
    /// direction.
    /// </summary>
    [SerializeField] private Transform m_PlayerPos;
    [SerializeField] private Transform m_WeaponPivot;
    [SerializeField] private WeaponsKinds m_WeaponType;
    [SerializeField] private ChangeParentForSpawnerObjects m_Preserve;
    [SerializeField] private SpawnerForWaypoint m_TankSpawner;
    /// <summary>
    /// Spawners whose objects become the shooting targets; their life components are gathered into
    /// m_TargetsLC by InitTargets.
    /// </summary>
    [SerializeField] private SpawnerForWaypoint[] m_Targets;
    [SerializeField] private Set3dTarget[] m_TargetsArrow;

    private GameObject m_WeaponGO;
    private SplashTutorial m_SplashTutorial;
    /// <summary>
    /// Read by DestroyTargets_Condition; it becomes true when every collected target has died or
    /// when TankSpawn runs.
    /// </summary>
    private bool m_DestroyTargets;
    private bool m_WaitingCallback;
    private bool m_GetInTask;
    private ILifeControl m_CurrentTargetLC;
    /// <summary>
    /// Holds only living targets, because OnDeathTarget removes each one as it dies; its Count
    /// drives the progress events, and element 0 becomes the aim target.
    /// </summary>
    private List<ILifeControl> m_TargetsLC;
    private GiftBoxContainer m_Gift;
    private bool m_IsGiftOpen;

    /// <summary>
    /// State ids accepted by SetActiveUIElements.
    /// </summary>
    private const int DISABLE_UI_ALL = 1, ACTIVE_UI_STAGE1 = 2, ACTIVE_UI_ALL = 3, ACTIVE_UI_STAGE2 = 4;
    private bool m_InTank;

    /// <summary>
    /// The attack buttons' original parent, captured on the first ChangeParentButtonAttack call and
    /// used to put the buttons back.
    /// </summary>
    private Transform m_LastParent;
    private GameObject m_GOFireTutor;
    /// <summary>
    /// The buttons' raycastTarget values, saved before they are forced on while reparented and
    /// restored when they return.
    /// </summary>
    private bool m_RayCastBut1;
    private bool m_RayCastBut2;
    private Transform m_TargetAim;
    [SerializeField] private ComponentPeriods m_TimeAnalyticForBeginFire;
    /// <summary>
    /// The first two distinct targets the player damaged; each one triggers a single analytics
    /// event.
    /// </summary>
    private ILifeControl m_FireEnemy1, m_FireEnemy2;

    private const string ID = "<Tutor>";

    #region Logics

    /// <summary>
    /// With false, distance-based spawning and despawning of walkers and traffic stop, existing
    /// walkers are despawned, cars go through ActiveAllCars(false, false), rating is not taken, and
    /// police are stopped and despawned. With true, distance spawning comes back and the traffic
    /// spawner component is enabled again. Each manager is touched only when its Can check passes.
    /// </summary>
    private void GlobalLogics(bool state)
    {
        if (WalkerMetaController.Can)
        {
            WalkerMetaController.I.IsSpawningOnDistance = state;
            WalkerMetaController.I.IsDespawningOnDistance = state;
            if (!state)
            {
                WalkerMetaController.I.DespawnAll();
            }
        }

        if (TSTrafficSpawner.Can)
        {
            TSTrafficSpawner.I.IsDespawningOnDistance = state;
            TSTrafficSpawner.I.IsSpawningOnDistance = state;
            if (!state)
            {
                TSTrafficSpawner.I.ActiveAllCars(false, false);
            }
            else
            {
                TSTrafficSpawner.I.enabled = true;
            }
        }

        if (ControllerMiscPolice.Can)
        {
            ControllerMiscPolice.I.IsTakeRating = state;
        }

        FMPoliceController.SpawnStopAll(!state);
        FMPoliceTraffic.StopSpawn(!state);

        if (!state)
        {
            FMPoliceController.AllDespawn();
            FMPoliceTraffic.FULLDespawnAll();
        }
    }

    /// <summary>
    /// ACTIVE_UI_STAGE1 only adds the info bar (money label hidden) and the weapon panel on top of
    /// the fully disabled state. ACTIVE_UI_ALL restores every element and unblocks the quick access
    /// panel. Any other value matches no case and leaves the UI unchanged.
    /// </summary>
    private void SetActiveUIElements(int state)
    {
        var panel = UIGamePanel.I;
        switch (state)
        {
            case DISABLE_UI_ALL:
                {
                    panel.InfoBar.gameObject.SetActive(false);
                    panel.UIMiniMap.gameObject.SetActive(false);
                    panel.CEB.gameObject.SetActive(false);
                    QuickAccessPanelControl.I.BlockActiveUI = true;
                    panel.PackagesPanel.gameObject.SetActive(false);
                    panel.ChooseWeaponPanel.gameObject.SetActive(false);
                    panel.PlusButton.gameObject.SetActive(false);
                    break;
                }
            case ACTIVE_UI_STAGE1:
                {
                    panel.InfoBar.gameObject.SetActive(true);
                    panel.InfoBar.MoneyLabel.gameObject.SetActive(false);
                    panel.ChooseWeaponPanel.gameObject.SetActive(true);
                    break;
                }
            case ACTIVE_UI_ALL:
                {
                    panel.InfoBar.MoneyLabel.gameObject.SetActive(true);
                    panel.InfoBar.gameObject.SetActive(true);
                    panel.UIMiniMap.gameObject.SetActive(true);
                    panel.CEB.gameObject.SetActive(true);
                    QuickAccessPanelControl.I.BlockActiveUI = false;
                    panel.PackagesPanel.gameObject.SetActive(true);
                    panel.ChooseWeaponPanel.gameObject.SetActive(true);
                    panel.PlusButton.gameObject.SetActive(true);
                    break;
                }
        }
    }

    #endregion
    private void Start()
    {
        // Init prepares the scene before StartMission is called.
        Init();
        StartMission();
    }
    

    #region LookAt

    private void StopLookAt()
    {
        CameraStateManager.I.LookAt.Stop();
    }

    /// <summary>
    /// Every camera helper here passes world up (0, 1, 0) as the up vector.
    /// </summary>
    private void LookAt(Vector3 point)
    {
        CameraStateManager.I.LookAt.LookAtPoint(point, new Vector3(0f, 1f, 0f));
    }

    private void LookAtDirection(Vector3 dir)
    {
        CameraStateManager.I.LookAt.LookAtDirection(dir, new Vector3(0f, 1f, 0f));
    }

    private void InstantLookAtDirection(Vector3 dir)
    {
        CameraStateManager.I.LookAt.InstantLookAtDirection(dir, new Vector3(0f, 1f, 0f));
    }

    #endregion

    /// <summary>
    /// Keeps m_InTank current after the first seating, so the GetOutHangar message can report
    /// leaving on foot or in the tank.
    /// </summary>
    private void OnPlayerSeatTank(bool state)
    {
        m_InTank = state;
    }

    /// <summary>
    /// On success, unsubscribes from the tank's own event and tracks seating through the static
    /// PlayerSeatInTank instead; removing before adding prevents a double subscription. It then
    /// marks the player as seated and removes the checkpoint arrow. A failed attempt only logs the
    /// AdStateResult value.
    /// </summary>
    private void OnSeatTank(bool state, AdStateResult ads)
    {
        if (state)
        {
            SendEvent("Сел в танк");
            var obj = m_TankSpawner.Get();
            if (obj != null)
            {
                obj.GetComponent<MoveTowerTank>().Event -= OnSeatTank;
                MoveTowerTank.PlayerSeatInTank -= OnPlayerSeatTank;
                MoveTowerTank.PlayerSeatInTank += OnPlayerSeatTank;

                m_InTank = true;

                CheckPointArrow.Static_Remove(obj.transform);
            }
        }
        else
        {
            SendEvent("Попытка сесть в танк (" + ads + ")");
        }
    }

    private void Init()
    {
        CallEvent(EventType.Start);

        // The tank is spawned now and hidden, so m_TankSpawner.Get() returns it for the rest of
        // the mission; the gift's activation makes it visible.
        var giftTasksSpawn = GiftBoxController.GetDefaultBoxGift<GameObjectGiftFromSpawner>();
        giftTasksSpawn.Spawner = m_TankSpawner;
        m_TankSpawner.Spawn();
        var go = m_TankSpawner.Get();
        go.SetActive(false);

        // Gift activation shows the tank, lets it find the player, listens for seating, sets the
        // flag returned by IsOpenGift, and closes the finger hint.
        giftTasksSpawn.ActivationEvent += () =>
        {
            go.SetActive(true);
            var tank = go.GetComponent<MoveTowerTank>();
            tank.IsFindPlayerTank = true;
            tank.Event += OnSeatTank;
            m_IsGiftOpen = true;

            m_SplashTutorial.HideFinger();
            m_SplashTutorial.CloseTutorial();
        };

        m_Gift = GiftBoxController.Static_CreateGiftBox(giftTasksSpawn);
        // Static_Stop stays true until OpenBox clears it from TankSpawn.
        GiftBoxController.Static_Stop = true;
        m_Gift.transform.SetParent(transform);

        m_SplashTutorial = SplashTutorial.I;

        // Damage analytics subscription; OnDestroy removes it.
        UnitStaticEvents.GlobalTakenDamage += Analytic_OnDamage;

        GlobalLogics(false);

        for (var i = 0; i < m_TargetsArrow.Length; i++)
        {
            m_TargetsArrow[i].SetActiveArrow(false);
        }

        // The hangar stays closed until OpenDoors runs after the gift is activated.
        WorldDoorController.CloseDoor("Hangar",true);

        PlayerHelper.Teleport(m_PlayerPos, true, true, 3f);

        // Invulnerability and walk-only mode last until OnMissionEnd; walk-only is already lifted
        // in DestroyAllTargets_OnActivation.
        Player.Info.LifeControl.Invulnerable = true;

        PlayerController.I.MoveControl.SetOnlyWalk(true);

        ControllerOfferEvents.Static_SetBlock(true, true);

        // ExitAtHangar raises OnCompleteMission(true), which reaches OnMissionEnd through this
        // subscription.
        OnCompleteMission += OnMissionEnd;


        InstantLookAtDirection(m_PlayerPos.forward);

        SetActiveUIElements(DISABLE_UI_ALL);





        // A click in this tutorial raises ClickInTutor, and OnCloseMoveTutorial then unsubscribes
        // itself so it runs only once.
        m_SplashTutorial.SetTutorial(SplashTutorial.TutorialType.Moving, -1);

        CallEvent(EventType.TutorMoveOpen);
        m_SplashTutorial.ClickInTutor += OnCloseMoveTutorial;
        
        SpawnWeapon(m_WeaponType);
        InitTargets();
        StartCoroutine(SetFists());
    }

    /// <summary>
    /// Starting on frame 100, the loop yields until frame 103 and then equips fists.
    /// </summary>
    private IEnumerator SetFists()
    {
        var frame = Time.frameCount + 3;
        while (Time.frameCount < frame)
        {
            yield return null;
        }

        PlayerController.I.ControlWeapon.SetCurrentWeapon(WeaponsKinds.Fists);
    }

    /// <summary>
    /// The pickup display model sits at the pivot's origin; WeaponTZ_OnActivation destroys it and
    /// hides the pivot.
    /// </summary>
    private void SpawnWeapon(WeaponsKinds type)
    {
        m_WeaponPivot.gameObject.SetActive(true);
        m_WeaponGO = Instantiate(StaticDataObjects.Weapons.GetPrefab((int) type, 1));
        m_WeaponGO.transform.SetParent(m_WeaponPivot);
        m_WeaponGO.transform.localPosition = Vector3.zero;
    }

    private void OnCloseMoveTutorial()
    {
        m_SplashTutorial.ClickInTutor -= OnCloseMoveTutorial;

        ScreenMessage.Show(StaticData.RUL ? "ПОДОЙДИ И ВОЗЬМИ ОРУЖИЕ" : "GO AND TAKE  THE WEAPON");

        LookAtDirection(m_PlayerPos.forward);
    }

    public void OnActivation_OutTrigger()
    {
        CallEvent(EventType.GetOutHangar);
    }

    /// <summary>
    /// Swaps the display model for the real weapon (two cages, unlimited ammo, equipped) and turns
    /// off the joystick. It then shows the target arrows and sends TakeWeapon, which also starts
    /// the fire timer. The aim tutorial it opens leads to OnClickAim.
    /// </summary>
    public void WeaponTZ_OnActivation()
    {
        
        Destroy(m_WeaponGO);
        PlayerController.I.ControlWeapon.AddWeaponCages(m_WeaponType, 2);
        PlayerController.I.ControlWeapon.SetUnlimitedAmmo(m_WeaponType, true);
        PlayerController.I.ControlWeapon.SetCurrentWeapon(m_WeaponType);
        m_WeaponPivot.gameObject.SetActive(false);
        
        UIGamePanel.I.CharacterPanel.JoyControl.Active(false);

        SetActiveUIElements(ACTIVE_UI_STAGE1);

        for (var i = 0; i < m_TargetsArrow.Length; i++)
        {
            m_TargetsArrow[i].SetActiveArrow(true);
        }

        ScreenMessage.Hide();
        
        CallEvent(EventType.TakeWeapon);

        // Callback chain: OnClickAim, then a 1 s timer to ShowFireTutor, then the first attack
        // press in OnClickAttack.
        ShowTutorial("Tutorial_Character_AIM_Attack",OnClickAim);

        ScreenMessage.Hide();
        ScreenMessage.Show(StaticData.RUL ? "Уничтожь цели" : "Destroy targets");
    }

    /// <summary>
    /// Moves attack buttons 0 and 1 under par. Only button 0's original parent is recorded, so both
    /// are treated as sharing it. Moving away from that parent saves the raycast flags and forces
    /// them on; moving back restores the saved flags.
    /// </summary>
    private void ChangeParentButtonAttack(Transform par)
    {
        var b = UIGamePanel.I.CharacterPanel.ButtonAttack.GetButtonInfo(0);
        var b2 = UIGamePanel.I.CharacterPanel.ButtonAttack.GetButtonInfo(1);
        if (m_LastParent == null)
        {
            m_LastParent = b.TriggerTarget.transform.parent;
        }

        b.TriggerTarget.transform.SetParent(par);
        b2.TriggerTarget.transform.SetParent(par);

        if (m_LastParent != par)
        {
            m_RayCastBut1 = b.TriggerTarget.raycastTarget;
            m_RayCastBut2 = b2.TriggerTarget.raycastTarget;
            b.TriggerTarget.raycastTarget = true;
            b2.TriggerTarget.raycastTarget = true;
        }
        else
        {
            b.TriggerTarget.raycastTarget = m_RayCastBut1;
            b2.TriggerTarget.raycastTarget = m_RayCastBut2;
        }
    }

    private GameObject ShowTutorial(string key, System.Action act)
    {
        return TutorialController.I.ShowTutorial(key, act);
    }

    /// <summary>
    /// Points the camera at the first target, switches the character camera mode to 2 and blocks
    /// the whole UI. One second later, ShowFireTutor lifts that block.
    /// </summary>
    private void OnClickAim()
    {
        UserInterfaceCallback.OnClickAim();
        CameraStateManager.I.AimTarget.Set(GetTarget);
        CameraStateManager.I.SetCharacterMode(2);
        TimerController.StaticAddTimer(1f, ShowFireTutor, false);
        UIFullBlock.Static_IsActive = true;
    }

    /// <summary>
    /// Needs at least one live target in m_TargetsLC. The AimPoint found is cached, so later deaths
    /// do not change the aim point.
    /// </summary>
    private Transform GetTarget()
    {
        if (m_TargetAim == null)
        {
            m_TargetAim = (m_TargetsLC[0] as MonoBehaviour).transform.FindTF("AimPoint");
        }
        return m_TargetAim;
    }

    /// <summary>
    /// Reparents the attack buttons into the fire tutorial object so they sit with it, then pauses
    /// the game until the first press reaches OnClickAttack.
    /// </summary>
    private void ShowFireTutor()
    {
        CameraStateManager.I.AimTarget.Set(null);
        CameraStateManager.I.SetCharacterMode(3);
        UIFullBlock.Static_IsActive = false;
        var go = TutorialController.I.ShowTutorialGO("Tutorial_Character_Fire_Attack");
        Transform tr = go.transform;
        ChangeParentButtonAttack(tr);
        m_GOFireTutor = go;
        GameController.Pause(true);
        UIGamePanel.I.CharacterPanel.ButtonAttack.Callback += OnClickAttack;
    }

    /// <summary>
    /// Releases (state false) are ignored. The first press unsubscribes, returns the buttons to
    /// their original parent with their raycast flags, unpauses, and removes the overlay.
    /// </summary>
    private void OnClickAttack(int id, bool state)
    {
        if (!state)
        {
            return;
        }

        UIGamePanel.I.CharacterPanel.ButtonAttack.Callback -= OnClickAttack;
        ChangeParentButtonAttack(m_LastParent);
        GameController.Pause(false);
        if (m_GOFireTutor != null)
        {
            Destroy(m_GOFireTutor);
        }
    }

    /// <summary>
    /// Skips spawners that have no object or whose object has no ILifeControl, so the list can end
    /// up shorter than m_Targets. Each kept target gets BlockHowTarget and BlockSeat set when it
    /// has VehicleDetails.
    /// </summary>
    private void InitTargets()
    {
        m_TargetsLC = new List<ILifeControl>(m_Targets.Length);
        for (var i = 0; i < m_Targets.Length; i++)
        {
            var go = m_Targets[i].Get();
            if (go == null)
            {
                continue;
            }
            var lc = go.GetComponent<ILifeControl>();
            if (lc == null)
            {
                continue;
            }
            m_TargetsLC.Add(lc);
            SetTargetable(go, false);
            var details = go.GetComponent<VehicleDetails>();
            if (details != null)
            {
                details.BlockSeat = true;
            }
        }

        InitDestroyTargets();
    }

    /// <summary>
    /// A state of false sets BlockHowTarget; objects without VehicleDetails are left unchanged.
    /// </summary>
    private void SetTargetable(GameObject go, bool state)
    {
        var det = go.GetComponent<VehicleDetails>();
        if (det == null)
        {
            return;
        }

        det.BlockHowTarget = !state;
    }

    private void InitDestroyTargets()
    {
        for (var i = m_TargetsLC.Count - 1; i >= 0; i--)
        {
            m_TargetsLC[i].AfterDeath += OnDeathTarget;
        }
    }

    /// <summary>
    /// Unsubscribes and removes the target, then reports progress from the remaining count. With
    /// two targets, the first death leaves 1 and sends DestroyEnemy1; the second leaves 0, sends
    /// DestroyEnemy2 and sets m_DestroyTargets. With three targets, the first death sends nothing.
    /// </summary>
    private void OnDeathTarget(object sender, DeathArgs args)
    {
        var lc = sender as ILifeControl;
        if (lc == null)
        {
            return;
        }

        lc.AfterDeath -= OnDeathTarget;

        m_TargetsLC.Remove(lc);

        if (m_TargetsLC.Count == 1)
        {
            CallEvent(EventType.DestroyEnemy1);
        }
        else if (m_TargetsLC.Count == 0)
        {
            CallEvent(EventType.DestroyEnemy2);
        }

        m_DestroyTargets = m_TargetsLC.Count == 0;
    }

    /// <summary>
    /// Runs 0.5 s after DestroyAllTargets_OnActivation. It sets m_DestroyTargets even if targets
    /// remain, clears Static_Stop, and points the finger hint at the gift.
    /// </summary>
    private void TankSpawn()
    {
        m_DestroyTargets = true;
        OpenBox();
        m_SplashTutorial.SetFingerTarget(m_Gift.transform);
        m_SplashTutorial.SetFingerText(StaticData.RUL ? "Кликни по подарку" : "Tap on the gift");
    }

    /// <summary>
    /// Undoes the aiming stage: the joystick returns, the forced camera look stops, and walk-only
    /// mode is lifted.
    /// </summary>
    public void DestroyAllTargets_OnActivation()
    {
        UIGamePanel.I.CharacterPanel.JoyControl.Active(true);
        StopLookAt();
        ScreenMessage.Hide();

        TimerController.StaticAddTimer(0.5f,TankSpawn);

        PlayerController.I.MoveControl.SetOnlyWalk(false);
    }

    public bool IsOpenGift()
    {
        return m_IsGiftOpen;
    }

    /// <summary>
    /// After this, GetCurrentIData returns task data, a checkpoint arrow points to the tank and the
    /// hangar door opens.
    /// </summary>
    public void OnActivation_GiftBox()
    {
        m_GetInTask = true;
        CallEvent(EventType.OpenGift);
        CheckPointArrow.Static_AddTarget(m_TankSpawner.Get().transform);
        OpenDoors();
    }

    /// <summary>
    /// Completing with true runs OnMissionEnd through the subscription made in Init.
    /// </summary>
    private void ExitAtHangar()
    {
        CallEvent(EventType.GetOutHangar);
        OnCompleteMission(true);
    }

    private void OpenDoors()
    {
        WorldDoorController.OpenDoor("Hangar");
    }

    private void OpenBox()
    {
        GiftBoxController.Static_Stop = false;
    }

    /// <summary>
    /// The static events would otherwise keep calling this destroyed instance.
    /// </summary>
    private void OnDestroy()
    {
        MoveTowerTank.PlayerSeatInTank -= OnPlayerSeatTank;
        UnitStaticEvents.GlobalTakenDamage -= Analytic_OnDamage;
    }

    /// <summary>
    /// The state argument is not read. Restores world and player state, saves the tutorial flag and
    /// sends End.
    /// </summary>
    private void OnMissionEnd(bool state)
    {
        m_Preserve.ChangeParents();

        var go = m_TankSpawner.Get();
        if (go != null)
        {
            go.GetComponent<MoveTowerTank>().Event -= OnSeatTank;
            CheckPointArrow.Static_Remove(go.transform);
        }

        Player.Info.LifeControl.Invulnerable = false;

        PlayerController.I.MoveControl.SetOnlyWalk(false);

        // Ends unlimited ammo for the tutorial weapon and passes 60 minus FullAmmo to
        // AddWeaponAmmo, for example 15 when FullAmmo is 45.
        PlayerController.I.ControlWeapon.SetUnlimitedAmmo(m_WeaponType, false);
        var am = PlayerController.I.ControlWeapon.GetAmmoInfo(m_WeaponType);
        PlayerController.I.ControlWeapon.AddWeaponAmmo(m_WeaponType, 60 - am.FullAmmo);

        PlayerController.I.ControlWeapon.AddWeaponCages(WeaponsKinds.G_17, 100);
        PlayerController.I.ControlWeapon.SetUnlimitedAmmo(WeaponsKinds.G_17, true);
        ControllerOfferEvents.Static_SetBlock(false, true);
        SetActiveUIElements(ACTIVE_UI_ALL);
        GlobalLogics(true);
        // The Tutorial key is set to 1 in PlayerPrefs before the save is written.
        PlayerPrefs.SetInt("Tutorial", 1);
        SaveDataController.SaveData();
        CallEvent(EventType.End);
        
    }

    public bool DestroyTargets_Condition()
    {
        return m_DestroyTargets;
    }

    #region Teleports

    /// <summary>
    /// Returns null until the gift is activated; after that it builds a new GetInData around the
    /// player's current vehicle on every call.
    /// </summary>
    private IData GetCurrentIData()
    {
        if (m_GetInTask)
        {
            return new GetInData(PlayerController.I.VehicleControl.GetVehicle());
        }

        return null;
    }

    #endregion



    #region Update

    /// <summary>
    /// Checks the current mission target every frame using the data from GetCurrentIData.
    /// </summary>
    private void Update()
    {
        var current = GetCurrentTarget();

        if (current != null)
        {
            current.Check(GetCurrentIData());
        }
    }

    #endregion

    #region Analytic

    /// <summary>
    /// Step ids consumed only by CallEvent; GetTank sends no message.
    /// </summary>
    private enum EventType
    {
        Start, TutorMoveOpen, TakeWeapon, BeginFire, FireEnemy1, FireEnemy2, DestroyEnemy1, DestroyEnemy2, OpenGift, GetTank, GetOutHangar, End
    }

    /// <summary>
    /// Keeps the fire timer off until TakeWeapon starts it.
    /// </summary>
    private void InitAnalytic()
    {
        m_TimeAnalyticForBeginFire.Active = false;
    }

    /// <summary>
    /// Records the first two distinct tutorial targets damaged by the player and sends FireEnemy1,
    /// then FireEnemy2; once both are set, every call returns at once. Damage dealt by non-players,
    /// to objects without ILifeControl, or to targets already removed from m_TargetsLC is ignored.
    /// </summary>
    private void Analytic_OnDamage(object obj, DamageArgs args)
    {
        if (m_FireEnemy1 != null && m_FireEnemy2 != null)
        {
            return;
        }

        var owner = args.Owner;
        if (owner != null && owner.GameObj.IsPlayer())
        {
            var lif = obj as ILifeControl;
            if (lif == null)
            {
                return;
            }

            if (m_TargetsLC.Contains(lif))
            {
                if (m_FireEnemy1 == null)
                {
                    m_FireEnemy1 = lif;
                    CallEvent(EventType.FireEnemy1);
                }
                else
                {
                    if (m_FireEnemy2 == null && m_FireEnemy1 != lif)
                    {
                        m_FireEnemy2 = lif;
                        CallEvent(EventType.FireEnemy2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empty messages are dropped. "Миссия началась" is sent as "&lt;Tutor&gt;&lt;Миссия
    /// началась&gt;".
    /// </summary>
    private void SendEvent(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
        {
            UserAnalytics.PushMessageSent(ID + "<" + msg + ">");
        }
    }

    /// <summary>
    /// The first attack start unsubscribes this handler and sends BeginFire.
    /// </summary>
    private void OnAttackEvent(bool state)
    {
        if (state)
        {
            PlayerController.I.ControlWeapon.AttackEvent -= OnAttackEvent;
            CallEvent(EventType.BeginFire);
        }
    }

    /// <summary>
    /// TakeWeapon hooks AttackEvent and restarts the period timer. Each fire event reports the time
    /// since the previous restart and restarts it, so FireEnemy1 measures from BeginFire and
    /// FireEnemy2 from FireEnemy1.
    /// </summary>
    private void CallEvent(EventType _event)
    {
        switch (_event)
        {
            case EventType.Start:
            {
                SendEvent("Миссия началась");
                break;
            }
            case EventType.TutorMoveOpen:
            {
                SendEvent("Тутор передвижения включился");
                break;
            }
            case EventType.TakeWeapon:
            {
                SendEvent("Подобрал оружие");
                PlayerController.I.ControlWeapon.AttackEvent += OnAttackEvent;
                m_TimeAnalyticForBeginFire.Active = true;
                m_TimeAnalyticForBeginFire.Restart();
                break;
            }
            case EventType.BeginFire:
            {
                SendEvent("Начал стрелять через " + m_TimeAnalyticForBeginFire.GetCurrentPeriodString());
                m_TimeAnalyticForBeginFire.Restart();
                break;
            }
            case EventType.FireEnemy1:
            {
                SendEvent("Начал стрелять по первой цели через " + m_TimeAnalyticForBeginFire.GetCurrentPeriodString());
                m_TimeAnalyticForBeginFire.Restart();
                break;
            }
            case EventType.FireEnemy2:
            {
                SendEvent("Начал стрелять по второй цели через " + m_TimeAnalyticForBeginFire.GetCurrentPeriodString());
                m_TimeAnalyticForBeginFire.Restart();
                break;
            }
            case EventType.DestroyEnemy1:
            {
                SendEvent("Уничтожил первую цель");
                    break;
            }
            case EventType.DestroyEnemy2:
            {
                SendEvent("Уничтожил вторую цель");
                    break;
            }
            case EventType.OpenGift:
            {
                SendEvent("Открыл подарок");
                    break;
            }
            case EventType.GetTank:
            {
                break;
            }
            case EventType.GetOutHangar:
            {
                // The suffix follows m_InTank, which is set once the player seats in the tutorial
                // tank.
                SendEvent("Покинул ангар" + (m_InTank ? " в танке" : " пешком"));
                    break;
            }
            case EventType.End:
            {
                SendEvent("Миссия завершилась");
                    break;
            }
        }
    }

    #endregion
}
