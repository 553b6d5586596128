/*
 * Connects the camera states to player input at Start. A vehicle binding switches to the vehicle
 * view on boarding and lets look-pad drags toggle manual and automatic tracking. A character
 * binding follows weapon aiming, sniper zoom, crosshair targets, respawn and leaving a vehicle.
 * Both register with the player's vehicle-event mediator and set the wall-clip distance, and each
 * calls Set and the setters before Bind, because its InnerBind uses what they provide.
 */
using System;
using UnityEngine;
using UnityStandardAssets.Cameras;

[Serializable]
public class CameraStateManagerMainBind : MonoBehaviour
{
    [SerializeField]
    CameraStateManager m_Manager;
    [SerializeField]
    ProtectCameraFromWallClip m_ProtectWallClip;
    [SerializeField]
    CameraStates m_Camera;

    [SerializeField]
    CameraStateManagerVehicleBind m_CameraVehicleBind;
    [SerializeField]
    CameraStateCharacterBind m_CameraCharacterBind;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Set and the setters must run before Bind: InnerBind uses the mediator, and the vehicle
        // and aim callbacks use the manager, states and wall-clip protector.
        m_CameraVehicleBind.Set(m_Manager, m_Camera);
        m_CameraVehicleBind.SetProtectWallClip(m_ProtectWallClip);
        m_CameraVehicleBind.SetCharacterVehicleEvents(MonoSingleton<PlayerController>.I.VehicleControl.PlayerVehicleEvents);
        m_CameraVehicleBind.Bind(m_CameraVehicleBind.BIND);

        m_CameraCharacterBind.Set(m_Manager, m_Camera);
        m_CameraCharacterBind.SetProtectWallClip(m_ProtectWallClip);
        m_CameraCharacterBind.SetCharacterVehicleEvents(MonoSingleton<PlayerController>.I.VehicleControl.PlayerVehicleEvents);
        m_CameraCharacterBind.SetWeaponControl(MonoSingleton<PlayerController>.I.ControlWeapon);
        m_CameraCharacterBind.Bind(m_CameraCharacterBind.BIND);
    }

    /// <summary>
    /// DefaultのCameraStateManagerVehicleBindの処理
    /// </summary>
    class DefaultCameraStateManagerVehicleBind : BindBase
    {
        protected CameraStateManager m_Manager;
        protected CameraStates m_States;
        protected ProtectCameraFromWallClip m_ProtectWallClip;

        public void Set(CameraStateManager manager, CameraStates states)
        {
            m_Manager = manager;
            m_States = states;
        }

        public void SetProtectWallClip(ProtectCameraFromWallClip protect)
        {
            m_ProtectWallClip = protect;
        }
    }

    /// <summary>
    /// TouchPadアタッチ処理
    /// </summary>
    public abstract class TouchPadBindBase : BindBase
    {
        protected TouchPad m_Pad;

        /// <summary>
        /// Reads LookJoystick at construction; InnerBind reads it again if it was null then.
        /// </summary>
        public TouchPadBindBase() : this(JoysticksManager.LookJoystick) { }

        public TouchPadBindBase(TouchPad pad)
        {
            m_Pad = pad;
        }

        /// <summary>
        /// True only while not locked and the pad is touched.
        /// </summary>
        protected bool GetIsDrag()
        {
            return !IsLock && m_Pad.IsTouch;
        }

        protected override void InnerBind()
        {
            if (m_Pad == null)
            {
                m_Pad = JoysticksManager.LookJoystick;
            }

            if (m_Pad != null)
            {
                m_Pad.TouchEvent += OnTouchEvent;
            }
        }

        protected override void InnerUnBind()
        {
            if (m_Pad != null)
            {
                m_Pad.TouchEvent -= OnTouchEvent;
            }
        }

        /// <summary>
        /// When an event is both a start and an end, only OnStartTouch runs.
        /// </summary>
        protected void OnTouchEvent(TouchPad.Args args)
        {
            if (IsLock)
            {
                return;
            }

            if (args.IsStart)
            {
                OnStartTouch(args);
                return;
            }

            if (args.IsEnd)
            {
                OnEndTouch(args);
                return;
            }
        }

        protected virtual void OnStartTouch(TouchPad.Args args) { }
        protected virtual void OnEndTouch(TouchPad.Args args) { }
    }

    /// <summary>
    /// ステートマネージャーへの設定。アタッチされているステートの車がインアクティブにならない前提。
    /// </summary>
    [Serializable]
    class CameraStateManagerVehicleBind : DefaultCameraStateManagerVehicleBind
    {
        CharacterVehicleEventsMediator m_CharVehEvents;
        [SerializeField]
        CameraStateVehicleCarBind m_VehicleCarBind = new CameraStateVehicleCarBind();
        [SerializeField]
        float m_MinProtectDistance = 1.3f;

        /// <summary>
        /// Leaves any earlier mediator before joining the new one, so the callbacks are never
        /// registered twice; passing null only unregisters.
        /// </summary>
        public void SetCharacterVehicleEvents(CharacterVehicleEventsMediator events)
        {
            if (m_CharVehEvents != null)
            {
                m_CharVehEvents.Remove(this);
            }

            if ((m_CharVehEvents = events) != null)
            {
                m_CharVehEvents.AddOrSet(this, -1);
                m_CharVehEvents.SetInVehicle(this, OnInVeh);
                m_CharVehEvents.SetOutVehicle(this, OnOutVeh);
            }
        }

        // --BIND--
        protected override void InnerBind()
        {
            m_VehicleCarBind.Bind(m_VehicleCarBind.BIND);
            m_VehicleCarBind.Bind(m_VehicleCarBind.LOCK);

            if (!this.WarningCheckIsNull(m_CharVehEvents))
            {
                m_CharVehEvents.SetState(this, m_CharVehEvents.UNLOCK);
            }
        }

        // --UNBIND--
        protected override void InnerUnBind()
        {
            m_CharVehEvents.Remove(this);
            m_VehicleCarBind.Bind(m_VehicleCarBind.UNBIND);
        }

        /// <summary>
        /// 乗車時、補足動作なしなら降車までバインドに到達しない
        /// </summary>
        /// <param name="veh"></param>
        void OnInVeh(VehicleInfo veh)
        {
            m_Manager.SetMode((int)CameraStates.TypeStates.StateVehicle);
            m_States.SetVehicleMode(0);

            if (veh.VehicleType == CategoryVehicle.FLY)
            {
                CameraUtillity.GetActiveCamera().nearClipPlane = 1;
            }

            if (!this.WarningCheckIsNull(m_ProtectWallClip))
            {
                m_ProtectWallClip.closestDistance = m_MinProtectDistance + veh.Details.SizeVeh.z * 0.5f;
                m_ProtectWallClip.enabled = true;
            }

            m_VehicleCarBind.Bind(m_VehicleCarBind.UNLOCK);
        }

        /// <summary>
        /// 降車時
        /// </summary>
        /// <param name="veh"></param>
        void OnOutVeh(VehicleInfo veh)
        {
            m_VehicleCarBind.Bind(m_VehicleCarBind.LOCK);
        }

        /// <summary>
        /// 車のBind処理
        /// </summary>
        [Serializable]
        class CameraStateVehicleCarBind : TouchPadBindBase
        {
            [SerializeField]
            CameraStateVehicleCar m_Veh;

            public void Set(CameraStateVehicleCar vehState)
            {
                m_Veh = vehState;
            }

            protected override void OnStartTouch(TouchPad.Args args)
            {
                m_Veh.SetManualTrack();
            }

            protected override void OnEndTouch(TouchPad.Args args)
            {
                m_Veh.SetAutoTrack(true);
            }
        }
    }

    /// <summary>
    /// キャラクターでのBind処理
    /// </summary>
    [Serializable]
    class CameraStateCharacterBind : DefaultCameraStateManagerVehicleBind
    {
        CharacterVehicleEventsMediator m_CharVehEvents;
        [SerializeField]
        States.Camera.Character.CameraStateCharacter m_CharacterState;
        [SerializeField]
        PlayerWeaponControl m_WeaponControl;
        [SerializeField]
        MonoWrapTransform m_AimTarget;
        [SerializeField]
        TargetCrosshair m_Crosshair;
        [SerializeField]
        States.Camera.Character.CameraStateCharacterSniper m_CharacterSniperState;
        Func<Transform> m_ActionGetAimTarget;
        [SerializeField]
        float m_MinProtectDistance = 1.3f;

        public CameraStateCharacterBind()
        {
            // Caches the delegate once, so every crosshair event passes the same instance to
            // m_AimTarget and allocates nothing.
            m_ActionGetAimTarget = GetAimTarget;
        }

        /// <summary>
        /// Only the leave-vehicle callback is registered here; boarding is handled by the vehicle
        /// binding.
        /// </summary>
        public void SetCharacterVehicleEvents(CharacterVehicleEventsMediator events)
        {
            if (m_CharVehEvents != null)
            {
                m_CharVehEvents.Remove(this);
            }

            if ((m_CharVehEvents = events) != null)
            {
                m_CharVehEvents.AddOrSet(this, -1);
                m_CharVehEvents.SetOutVehicle(this, OnOutVeh);
            }
        }

        public void SetWeaponControl(PlayerWeaponControl weaponControl)
        {
            m_WeaponControl = weaponControl;
        }

        /// <summary>
        /// Ignored unless aiming. A target under the crosshair selects StateAimTarget, and no
        /// target selects StateAim; the aim target then reads the player's combat aim target.
        /// </summary>
        void OnSetTargetCrosshair(TargetCrosshair.Args args)
        {
            if (m_WeaponControl.IsAim == false)
            {
                return;
            }

            int state = args.IsTarget ? (int)States.Camera.Character.TypeStates.StateAimTarget : (int)States.Camera.Character.TypeStates.StateAim;
            m_AimTarget.Set(m_ActionGetAimTarget);
            m_CharacterState.SetMode(state);
        }

        Transform GetAimTarget()
        {
            return Player.Info.CombatControl.AimTarget;
        }

        bool CurrentWeaponIs(WeaponsSubTypes type)
        {
            return m_WeaponControl.CurrentSubTypeWeapon == type;
        }

        void OnSwitchWeapon()
        {
            OnAimMode();
        }

        void OnChangeAimMode(bool state)
        {
            OnAimMode();
        }

        /// <summary>
        /// Four cases, where sniper means the sniper weapon with manual aim. Aiming with sniper
        /// selects the sniper aim state and syncs the zoom slider. Aiming otherwise selects plain
        /// aim. Not aiming always returns to StateDefault and only changes which panel is shown.
        /// The character is hidden, and the sniper panel shown, only while aiming with sniper.
        /// </summary>
        void OnAimMode()
        {
            UIGamePanel gamePanel = MonoSingleton<UIGamePanel>.I;
            bool onSniper = CurrentWeaponIs(WeaponsSubTypes.SNIPER) && m_WeaponControl.IsAimManual;
            bool aim = m_WeaponControl.IsAim;

            if (aim)
            {
                if (onSniper)
                {
                    m_CharacterState.SetMode((int)States.Camera.Character.TypeStates.StateSniperAim);
                    gamePanel.CharacterPanel.SniperPanel.SetSliderValue(m_CharacterSniperState.GetZoom.Value);
                    gamePanel.CharacterPanel.SniperRifleAimMode();
                }
                else
                {
                    m_CharacterState.SetMode((int)States.Camera.Character.TypeStates.StateAim);
                    gamePanel.CharacterPanel.DefaultAimMode();

                }
            }
            else
            {
                if (onSniper)
                {
                    gamePanel.CharacterPanel.DefaultSniperNoAim();
                }
                else
                {
                    // The argument is false only when fists are equipped.
                    gamePanel.CharacterPanel.DefaultNoAim(!CurrentWeaponIs(WeaponsSubTypes.FISTS));
                }

                m_CharacterState.SetMode((int)States.Camera.Character.TypeStates.StateDefault);
            }

            MonoSingleton<PlayerController>.I.PlayerTarget.Character.ActiveVisual(!aim || !onSniper);
            gamePanel.CharacterPanel.SniperPanel.Active(aim && onSniper);
        }

        protected override void InnerUnBind()
        {
            m_WeaponControl.AimModeEvent -= OnChangeAimMode;
            m_WeaponControl.ChangeCurrentWeapon -= OnSwitchWeapon;
            m_Crosshair.SetTargetEvent -= OnSetTargetCrosshair;
            GlobalEventInGame.PlayerAfterRespawn -= OnRespawn;

            if (MonoSingleton<UIGamePanel>.Can)
            {
                // The UI panel is only touched when MonoSingleton reports Can.
                MonoSingleton<UIGamePanel>.I.CharacterPanel.SniperPanel.Change -= OnChangeSniperUI;
            }
        }

        /// <summary>
        /// カメラズームスライダー変更イベント
        /// </summary>
        /// <param name="value">カメラズーム値</param>
        void OnChangeSniperUI(float value)
        {
            // The slider value becomes the sniper zoom multiplier.
            m_CharacterSniperState.GetZoom.SetMultiplicity(value);
        }

        protected override void InnerBind()
        {
            m_Crosshair.SetTargetEvent += OnSetTargetCrosshair;
            MonoSingleton<UIGamePanel>.I.CharacterPanel.SniperPanel.Change += OnChangeSniperUI;
            InnerSet();

            if (!this.WarningCheckIsNull(m_CharVehEvents))
            {
                m_CharVehEvents.SetState(this, m_CharVehEvents.UNLOCK);
            }

            m_WeaponControl.AimModeEvent += OnChangeAimMode;
            m_WeaponControl.ChangeCurrentWeapon += OnSwitchWeapon;
            GlobalEventInGame.PlayerAfterRespawn += OnRespawn;
        }

        /// <summary>
        /// Selects the character view and restores the on-foot wall-clip distance of
        /// m_MinProtectDistance.
        /// </summary>
        void InnerSet()
        {
            m_Manager.SetMode((int)CameraStates.TypeStates.StateCharacter);

            if (!this.WarningCheckIsNull(m_ProtectWallClip))
            {
                m_ProtectWallClip.closestDistance = m_MinProtectDistance;
                m_ProtectWallClip.enabled = true;
            }
        }

        /// <summary>
        /// After a respawn the root and pivot rotations return to their defaults, so the camera
        /// does not keep the pre-death view.
        /// </summary>
        void OnRespawn()
        {
            m_CharacterState.SetDefaultRootRotation();
            m_CharacterState.SetDefaultPivotRotation();
        }

        void OnOutVeh(VehicleInfo veh)
        {
            // Restores the character view and on-foot wall-clip distance once the player leaves a
            // vehicle.
            InnerSet();
        }
    }
}
