/*
 * In-game HUD singleton that switches between the character and vehicle panels and routes player,
 * vehicle, weapon and menu events to them. Start wires the subscriptions and initializes the child
 * panels, then binds the attack button to the look touch pad and the movement joystick. Destroy
 * removes the global event handlers and unbinds the joysticks. The HUD hides itself while the
 * pause panel or the info screen is open, and while the player is dead.
 */
using System;
using UnityEngine;
using Bonuses;

public class UIGamePanel : MonoSingleton<UIGamePanel>
{
    #region Inspector data
    [Header("CarControl")]
    public UIVehiclePanel VehiclePanel;
    public CarEnterButton CEB;
    [Header("CharControl")]
    public UICharacterPanel CharacterPanel;
    public UIPanelChooseWeaponInGame ChooseWeaponPanel;
    [Header("MapControl")]
    public UIMiniMap UIMiniMap;
    #endregion

    /// <summary>
    /// Raised with true on enable and false on disable.
    /// </summary>
    public event Action<bool> Activity;
    public event Action ClickButtonMiniMap;

    public TabButtonsControl InfoGame;

    [Header("Misc")]
    public Bonuses.UIQuickAccessPanel PackagesPanel;
    public UIPointerDownUpElements GemsButtonLabel;
    public UIGemsPanel GemsPanel;
    public InfoBar InfoBar;
    public Bonuses.ButtonPlus PlusButton;

    private BindBase m_BindWithTouchPad;
    private BindBase m_BindWithJoystick;

    public bool IsCarUI
    {
        get { return VehiclePanel.IsActive; }
    }

    public void CarUI(bool state)
    {
        VehiclePanel.SetActive(state);
    }

    /// <summary>
    /// Fills the listed references through FindExclusiveObject.
    /// </summary>
    protected override void Validate()
    {
        this.FindExclusiveObject(ref InfoGame);
        this.FindExclusiveObject(ref PackagesPanel);
        this.FindExclusiveObject(ref CharacterPanel);
        this.FindExclusiveObject(ref VehiclePanel);
        this.FindExclusiveObject(ref CEB);
        this.FindExclusiveObject(ref UIMiniMap);
    }

    /// <summary>
    /// The ADS state is cleared first. For a vehicle whose ID.ID is 19, it is shown again only when
    /// its MoveTowerTank reports IsFindPlayerTank.
    /// </summary>
    private void OnDetectVehicle(VehicleInfo veh)
    {
        CEB.ActiveADS(false);
        if (veh == null) return;
        if (veh.ID.ID == 19)
        {
            var tower = veh.GO.GetComponent<PrilaVan.MoveTowerTank>();
            if (tower != null && tower.IsFindPlayerTank)
                CEB.ActiveADS(true);
        }
    }

    /// <summary>
    /// The player-controller and singleton subscriptions are skipped when those instances are
    /// unavailable. SetVeh and SetVehIcon each bind to the OnSetVehicle overload that matches their
    /// delegate type.
    /// </summary>
    void Start()
    {
        UIMiniMap.Button.Callback += OnClickButtonMiniMap;
        if (MonoSingleton<PlayerController>.Can)
        {
            MonoSingleton<PlayerController>.I.VehicleControl.ActivityVehicle += OnActivityCar;
            MonoSingleton<PlayerController>.I.VehicleControl.SetVeh += OnSetVehicle;
            MonoSingleton<PlayerController>.I.VehicleControl.SetVehIcon += OnSetVehicle;
        }
        if(InfoGame != null)
            InfoGame.OnActive += OnActiveInfoGame;
        
        GlobalEventInGame.PlayerIsDeathEmpty += OnDeathPlayer;
        GlobalEventInGame.PlayerRespawn += OnRespawnPlayer;

        if (GemsButtonLabel != null)
        {
            GemsButtonLabel.Callback += OnClickGemsLabel;
        }

        VehiclePanel.Init();
        CharacterPanel.Init();
        CEB.Init();

        CEB.Active(false);

        InitJoysticksBinds(true);

        if(MonoSingleton<ChooseWeaponController>.Can)
        {
            MonoSingleton<ChooseWeaponController>.I.ChooseEvent += HandlerChangeWeapon;
        }
        if(MonoSingleton<UIPausePanel>.Can)
        {
            MonoSingleton<UIPausePanel>.I.Activity += OnPausePanelActive;
        }
    }

    void OnEnable()
    {
        if (Activity != null) Activity(true);

        PrilaVan.MoveTowerTank.PlayerSeatInTank += OnSeatOnTank;
    }
    void OnDisable()
    {
        if (Activity != null) Activity(false);

        PrilaVan.MoveTowerTank.PlayerSeatInTank -= OnSeatOnTank;
    }
    /// <summary>
    /// Only the global events and the joystick binds are released here; the other Start
    /// subscriptions are left attached.
    /// </summary>
    protected override void Destroy()
    {
        GlobalEventInGame.PlayerIsDeathEmpty -= OnDeathPlayer;
        GlobalEventInGame.PlayerRespawn -= OnRespawnPlayer;

        InitJoysticksBinds(false);
    }
    /// <summary>
    /// Hides the HUD while the pause panel is active and shows it again when the panel closes.
    /// </summary>
    private void OnPausePanelActive(int id, bool state) 
    {
        gameObject.SetActive(!state);
    }
    private void OnSeatOnTank(bool state)
    {
        VehiclePanel.ActiveButtonAttack(state);
    }

    private void OnClickGemsLabel(int id, bool state) 
    {
        if (state) return;
        if(GemsPanel)
        {
            GemsPanel.Active(true);
        }
    }

    private void OnDeathPlayer()
    {
        if(DialogViewer.I)
        {
            DialogViewer.I.Hide();
        }
        gameObject.SetActive(false);
    }
    private void OnRespawnPlayer()
    {
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Shows the car enter button only when a vehicle is set, then updates its ADS state.
    /// </summary>
    private void OnSetVehicle(VehicleInfo veh)
    {
        CEB.Active(veh != null);
        OnDetectVehicle(veh);
    }

    private void OnSetVehicle(bool enable)
    {
        CEB.Active(enable);
    }

    /// <summary>
    /// Hides the HUD while the info screen is active and raises ClickButtonMiniMap when it opens.
    /// </summary>
    private void OnActiveInfoGame(int id, bool status)
    {       
        gameObject.SetActive(!status);
        if (status && ClickButtonMiniMap != null)
            ClickButtonMiniMap();      
    }

    /// <summary>
    /// Opens the info screen when the mini-map button is released.
    /// </summary>
    private void OnClickButtonMiniMap(int id, bool state) 
    {
        if (state) return;
        InfoGame.Active(true);
    }

    public void Init()
    {
        CharacterPanel.SetActive(true);
        if (VehiclePanel != null)
            VehiclePanel.SetActive(false);
    }

    /// <summary>
    /// The binders are created on the first call and reused afterwards. Id 0 ties attack button
    /// area 0 to the look touch pad, and id 1 ties area 1 to the movement joystick.
    /// </summary>
    void InitJoysticksBinds(bool state)
    {
        if(m_BindWithTouchPad == null)
        {
            m_BindWithTouchPad = new BindWithTouchPad(CharacterPanel.ButtonAttack, JoysticksManager.LookJoystick, 0);
        }
        if(m_BindWithJoystick == null)
        {
            m_BindWithJoystick = new BindWithMobileJoystick(CharacterPanel.ButtonAttack, CharacterPanel.MobileJoy, 1);
        }
        m_BindWithTouchPad.Bind(state ? m_BindWithTouchPad.BIND : m_BindWithTouchPad.UNBIND);
        m_BindWithJoystick.Bind(state ? m_BindWithJoystick.BIND : m_BindWithJoystick.UNBIND);
    }

    /// <summary>
    /// Reacts only to game-panel events. A change only updates the center weapon slot, while a
    /// switch also updates the character panel's buttons.
    /// </summary>
    void HandlerChangeWeapon(ChooseWeaponController.Args args)
    {
        if(args.IsGamePanel)
        {
            if(args.IsChangeCurrentWeaponWData)
            {
                OnChangeWeapon(args.Data);
            }
            else if(args.IsSwitchWeapon)
            {
                OnSwitchWeapon(args.Data);
            }
        }
    }

    [SerializeField] UIPanelChooseWeaponInGame UIChooseWeapon;

    void OnChangeWeapon(ChooseWeaponData data)
    {
        UIChooseWeapon.Set(UIChooseWeapon.Center, (int)data.SubType, data.IsLabel, data.Description);
    }
    void OnSwitchWeapon(ChooseWeaponData data)
    {
        UIChooseWeapon.Set(UIChooseWeapon.Center, (int)data.SubType, data.IsLabel, data.Description);
        CharacterPanel.SwitchWeapon(data.SubType);
    }

    /// <summary>
    /// Entering a vehicle (state true) swaps in the vehicle panel, sets it up for air or ground,
    /// switches the quick access mode, changes the CEB sprite and disables weapon choice; leaving
    /// does the reverse.
    /// </summary>
    private void OnActivityCar(VehicleInfo veh, bool state)
    {
        CharacterPanel.SetActive(!state);
        VehiclePanel.SetActive(state);
        if (VehicleHelper.IsFly(veh))
        {
            VehiclePanel.SetAirVehicle(state);
        }
        else
        {
            VehiclePanel.SetGroundVehicle(state);
        }
        MonoSingleton<QuickAccessPanelControl>.I.Mode = (state) ? QuickAccessPanelControl.ModeType.Vehicle : QuickAccessPanelControl.ModeType.Character;

        CEB.SetSprite(state);

        UIChooseWeapon.ButtonsChooseWeapon.ActiveAllClickable(!state);
    }

    /// <summary>
    /// Lets a look touch that begins on the attack button also fire. The press is held until the
    /// touch ends, and the look sensitivity switches to the attack values while it is held.
    /// </summary>
    private class BindWithTouchPad : BindBase
    {
        private ButtonAttack m_ButtonAttack;
        private TouchPad m_TouchPad;

        private int m_ID;

        public BindWithTouchPad(ButtonAttack button, TouchPad pad, int id)
        {
            m_ButtonAttack = button;
            m_TouchPad = pad;

            m_ID = id;

            WarningCheckIsNull(m_ButtonAttack);
            WarningCheckIsNull(m_TouchPad);
        }

        /// <summary>
        /// True when WarningCheckIsNull reports either reference; binding and unbinding are then
        /// skipped.
        /// </summary>
        bool UnValidate
        {
            get { return WarningCheckIsNull(m_ButtonAttack) || WarningCheckIsNull(m_TouchPad); }
        }

        void OnStartLookTouch(TouchPad.Args args)
        {
            var mode = (m_ButtonAttack != null && m_ButtonAttack.CheckArea(m_ID, args.StartPoint));
            if (mode)
                m_ButtonAttack.Click(m_ID, true);
            SetSensitivityLook(mode);
        }

        /// <summary>
        /// The button is released whatever the starting point of the touch was.
        /// </summary>
        void OnEndLookTouch(TouchPad.Args args)
        {
            if (m_ButtonAttack != null)
                m_ButtonAttack.Click(m_ID, false);
            SetSensitivityLook(false);
        }

        void SetSensitivityLook(bool attack)
        {
            if(m_TouchPad != null)
            {
                m_TouchPad.SensitivityX = (attack) ? LookSensitivity.LookAttackX : LookSensitivity.LookX;
                m_TouchPad.SensitivityY = (attack) ? LookSensitivity.LookAttackY : LookSensitivity.LookY;
            }
        }

        void OnTouchEvents(TouchPad.Args args)
        {
            if(args.IsStart)
            {
                OnStartLookTouch(args);
            }
            else if(args.IsEnd)
            {
                OnEndLookTouch(args);
            }
        }

        protected override void InnerBind()
        {
            if (UnValidate) return;

            m_TouchPad.TouchEvent += OnTouchEvents;
        }

        protected override void InnerUnBind()
        {
            if (UnValidate) return;

            m_TouchPad.TouchEvent -= OnTouchEvents;
        }
    }

    /// <summary>
    /// Stops the movement joystick while a touch that started on the attack button is held, so
    /// pressing attack doesn't move the character.
    /// </summary>
    private class BindWithMobileJoystick : BindBase
    {
        private ButtonAttack m_ButtonAttack;
        private MobileJoystick m_Joystick;

        private int m_ID;

        public BindWithMobileJoystick(ButtonAttack button, MobileJoystick joy, int id)
        {
            m_ButtonAttack = button;
            m_Joystick = joy;
            m_ID = id;

            WarningCheckIsNull(m_ButtonAttack);
            WarningCheckIsNull(m_Joystick);
        }

        bool UnValidate
        {
            get { return WarningCheckIsNull(m_ButtonAttack) || WarningCheckIsNull(m_Joystick); }
        }

        void OnStartJoystick(TouchPad.Args args)
        {
            if (m_ButtonAttack.CheckArea(m_ID, args.StartPoint)) m_Joystick.Stop = true;
        }
        void OnEndJoystick()
        {
            m_Joystick.Stop = false;
        }

        protected override void InnerBind()
        {
            if (UnValidate) return;

            m_Joystick.TouchEvent += OnTouchEvents;
        }

        protected override void InnerUnBind()
        {
            if (UnValidate) return;

            m_Joystick.TouchEvent -= OnTouchEvents;
        }

        void OnTouchEvents(TouchPad.Args args)
        {
            if (args.IsStart)
            {
                OnStartJoystick(args);
            }
            else if (args.IsEnd)
            {
                OnEndJoystick();
            }
        }
    }
}
