/*
 * Keeps the sniper zoom of the main camera as a singleton. A zoom multiplier between 1 and MaxZoom
 * / MinZoom maps to a field of view of MaxZoom divided by the multiplier, and each zoom change
 * updates the camera and the SniperRifleUI text and slider. Validate normalizes the angle limits
 * and finds the UI object; OnAwake sets the lowest multiplier to 1.
 */
using UnityEngine;

namespace Weapons
{
    sealed public class SniperRifleControl : MonoSingleton<SniperRifleControl>
    {
        // Sprites for UI:
        public Sprite AimOn;
        public Sprite AimOff;

        /// <summary>
        /// Event data carrying a sniper state and whether it changed.
        /// </summary>
        public class SniperAimArgs : System.EventArgs
        {
            public SniperControlState State;
            public bool ChangeState = false;
        }

        Transform FirstCameraTransform = null;

        [SerializeField]
        SniperRifleUI m_UI;

        private SniperControlState state = SniperControlState.Off;

        public SniperControlState State
        {
            get { return state; }
            set
            {
            }
        }
        public bool SniperMode
        {
            get
            {
                return (state != SniperControlState.Off);
            }
        }
        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check; OnChangeState has
        /// no default.
        /// </summary>
        public System.Action<RaycastHit[]> OnTarget = (rh) => { };
        public System.Action<SniperControlState> OnChangeState;

        [SerializeField]
        float MaxZoom = 60.0f;
        [SerializeField]
        float MinZoom = 20.0f;
        float minMultiZoom = 1.0f;
        float maxMultiZoom = 0.0f;

        float multiplierZoom = 1.0f;
        float zoom = 0.0f; // Вычисляется на основе multiplierZoom

        [SerializeField]
        float MaxAngleX = 45.0f;
        [SerializeField]
        float MinAngleX = 45.0f;
        [SerializeField]
        float MinAngleXForSensive = 1.0f;
        [SerializeField]
        float TurnSpeedX = 50.0f;
        Vector3 oldEulersCamera = Vector3.zero;
        bool isEditor;

        /// <summary>
        /// Angle limits are kept as magnitudes capped at 89.99, e.g. -50 becomes 50 and 120 becomes
        /// 89.99.
        /// </summary>
        protected override void Validate()
        {
            if (MaxAngleX < 0)
            {
                MaxAngleX = -MaxAngleX;
            }
            if (MinAngleX < 0)
            {
                MinAngleX = -MinAngleX;
            }

            if (MaxAngleX > 89.99f)
            {
                MaxAngleX = 89.99f;
            }

            if (MinAngleX > 89.99f)
            {
                MinAngleX = 89.99f;
            }

            this.FindExclusiveObject<SniperRifleUI>(ref m_UI);
        }

        protected override void OnAwake()
        {
            minMultiZoom = 1;
        }

        #region By UI

        private void OnClickModeButton()
        {
            if (MonoSingleton<PlayerController>.I.ControlWeapon.CurrentSubTypeWeapon != WeaponsSubTypes.SNIPER)
                return;

            if (state == SniperControlState.On)
            {
                State = SniperControlState.Off;
            }
            else
            {
                State = SniperControlState.On;
            }

        }
        #endregion

        void Start()
        {
            isEditor = false;
        }

        float tmp = 0;
        public void ManualUpdate(float moveDeltaForAngleX, float timeDelta)
        {
        }

        #region Zoom

        /// <summary>
        /// Slider 0..1 is scaled to 0..MaxZoom/MinZoom and clamped: with 60 and 20, slider 0.5
        /// gives multiplier 1.5 and field of view 40, and anything below 1/3 clamps to multiplier
        /// 1.
        /// </summary>
        public void OnSliderUpdate(float value)
        {
            ChangeMultiplierZoom((MaxZoom / MinZoom) * value);
        }

        /// <summary>
        /// Takes a field of view, clamps it, and derives the multiplier from the clamped value,
        /// e.g. 30 gives multiplier 2, and 10 clamps to 20 giving 3.
        /// </summary>
        public void ChangeZoom(float value)
        {
            SetZoom(value);
            multiplierZoom = MaxZoom / zoom;
            SetZoomForUI();
        }

        public void ChangeMultiplierZoom(float value)
        {
            // The lower bound is minMultiZoom, 1 after OnAwake; the upper bound MaxZoom / MinZoom
            // keeps the field of view from dropping below MinZoom.
            multiplierZoom = Mathf.Clamp(value, minMultiZoom, MaxZoom / MinZoom);
            SetZoom(MaxZoom / multiplierZoom);
            SetZoomForUI();
        }

        /// <summary>
        /// Метод проверки на мин и макс норму
        /// </summary>
        private void SetZoom(float value)
        {
            zoom = Mathf.Clamp(value, MinZoom, MaxZoom);
            Camera cam = CameraUtillity.GetMainCamera();
            cam.fieldOfView = zoom;
        }

        private void SetZoomForUI()
        {
            m_UI.SetMultiplierZoom(multiplierZoom);
            // Inverse of OnSliderUpdate's scaling, e.g. multiplier 1.5 gives 0.5; the ends are
            // forced to 0 and 1 because multiplier 1 would otherwise give MinZoom / MaxZoom rather
            // than 0.
            float sizeSlider = multiplierZoom * MinZoom / MaxZoom;
            if (multiplierZoom == 1.0f)
            {
                sizeSlider = 0;
            }
            if (multiplierZoom == (MaxZoom / MinZoom))
            {
                sizeSlider = 1;
            }
            m_UI.SetSliderValue(sizeSlider);


        }
        #endregion

        /// <summary>
        /// Opening and closing both reset to the widest view: field of view MaxZoom and multiplier
        /// 1.
        /// </summary>
        private void OpenRifleMode()
        {
            Camera mainCamera = CameraUtillity.GetMainCamera();
            mainCamera.fieldOfView = MaxZoom;
            multiplierZoom = 1.0f;
            State = SniperControlState.On;
        }

        private void CloseRifleMode()
        {
            Camera mainCamera = CameraUtillity.GetMainCamera();
            mainCamera.fieldOfView = MaxZoom;
            multiplierZoom = 1.0f;
            State = SniperControlState.Off;
        }

        void OffViewAim(bool isEnabled)
        {

        }
    }
}
