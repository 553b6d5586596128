/*
 * Turns a vehicle into a tank gun the player can fire. Enabling it subscribes to the player's
 * vehicle enter and exit events and builds an unlimited-ammo weapon one frame later. When the
 * player enters this vehicle, it starts listening to attack button 2. It then either shows a
 * rewarded ad first, while IsFindPlayerTank is set, or raises the police minimum stars. Leaving
 * resets the stars, stops listening and clears the attack flag. While the player is inside, Update
 * fires on every frame the button is held.
 */
using UnityEngine;
using System.Collections;
using Obfuscator.Attribute;

namespace PrilaVan
{
    public class MoveTowerTank : MonoBehaviour, IAnchor
    {
        [SerializeField]
        private Transform m_Tower;
        [SerializeField]
        private Transform m_TowerPivot;

        private Transform m_Camera;

        [SerializeField]
        private PropertiesWeapon m_Weapon;
        [SerializeField]
        private Transform m_FirePivot;
        [SerializeField]
        private VehicleInfo m_VI;

        private bool m_IsActivate;

        [SerializeField]
        private bool Kostil_FindPlayerTank = false;
        [SerializeField]
        private int m_StarsCopOnSeat = 0;

        public Transform FirePivot
        {
            get
            {
                return m_FirePivot;
            }
        }

        public bool IsFindPlayerTank
        {
            get
            {
                return Kostil_FindPlayerTank;
            }
            set
            {
                Kostil_FindPlayerTank = value;
            }
        }
        public int StartPoliceOnPlayerSeat
        {
            get
            {
                return m_StarsCopOnSeat;
            }
            set
            {
                // Negative values are stored as 0; for example, -2 becomes 0, which SetCops treats
                // as leaving the police stars unchanged.
                m_StarsCopOnSeat = (value < 0) ? 0 : value;
            }
        }

        /// <summary>
        /// Every slot resolves to the same fire pivot.
        /// </summary>
        public Transform GetAnchor(int slot)
        {
            return m_FirePivot;
        }

        private bool m_IsInitWeapon = false;
        private Coroutine m_InitWeapon;

        private IEnumerator InitWeapon()
        {
            // The weapon is built one frame after the coroutine starts. Setting m_IsInitWeapon and
            // clearing m_InitWeapon afterwards stops Start and OnEnable from building it again.
            yield return null;
            GlobalWeapon wep = new GlobalWeapon(new WeaponInfo(70, 1000, "TankFire").SetBaseData(1000, 1000, 0.1f, 1.75f).SetDispersion(0.0f, 0, 0.0f, 0.0f).SetDamage(1000.0f).SetProjectile(5, 100.0f, 150.0f, 1000.0f).SetMisc(5, false, false));
            wep.ReloadCage();
            wep.SetUnlimitAmmo(true);
            m_Weapon.Initialize(GetComponent<IOwner>(), wep);
            m_IsInitWeapon = true;
            m_InitWeapon = null;
        }

        private void Start()
        {
            // OnEnable runs before Start and has usually started the coroutine already, so this
            // starts one only when no build has finished or is running.
            if (!m_IsInitWeapon && m_InitWeapon == null)
                StartCoroutine(InitWeapon());
        }
        private void OnEnable()
        {
            MonoSingleton<PlayerController>.I.VehicleControl.InVeh += OnInVeh;
            MonoSingleton<PlayerController>.I.VehicleControl.OutVeh += OnOutVeh;
            if (!m_IsInitWeapon)
                m_InitWeapon = StartCoroutine(InitWeapon());
        }

        private void OnDisable()
        {
            // Forgetting the handle lets the next OnEnable start the build again if it had not
            // finished.
            m_InitWeapon = null;
            UserInterfaceCallback.ClickAttack -= OnClickAttack;
            // Unsubscribes only while the PlayerController singleton is available.
            if (MonoSingleton<PlayerController>.Can)
            {
                MonoSingleton<PlayerController>.I.VehicleControl.InVeh -= OnInVeh;
                MonoSingleton<PlayerController>.I.VehicleControl.OutVeh -= OnOutVeh;
            }
            attack = false;
        }

        private bool attack;
        private void OnClickAttack(int id, bool state)
        {
            // Only attack button 2 drives the gun, and attack follows its pressed state.
            if (id != 2)
                return;
            attack = state;
        }
        static public event System.Action<bool> PlayerSeatInTank;
        private bool EventOnSeatTank = false;
        private void OnInVeh(VehicleInfo veh)
        {
            if (veh == m_VI)
            {
                 m_IsActivate = true;
                m_Camera = Camera.main.transform;
                // Removing before adding keeps a single subscription when the player enters more
                // than once.
                UserInterfaceCallback.ClickAttack -= OnClickAttack;
                UserInterfaceCallback.ClickAttack += OnClickAttack;
                if(Kostil_FindPlayerTank)
                {
                    if(!EventOnSeatTank)
                     {
                     EventOnSeatTank = true;
                     }
                     // The ad result goes to OnRewardVideo. This path never calls SetCops.
                     AdGenerator.Static_ShowAnyAD(true, 1, OnRewardVideo);
                }
                else
                {
                    SetCops();
                }
                if (PlayerSeatInTank != null)
                    PlayerSeatInTank.Invoke(true);
            }
        }
        private void SetCops()
        {
            if (m_StarsCopOnSeat > 0)
            {
                ControllerMiscPolice cp = MonoSingleton<ControllerMiscPolice>.I;
                cp.MinStar = m_StarsCopOnSeat;
            }
        }
        public event System.Action<bool, AdStateResult> Event;
        private void OnRewardVideo(AdStateResult res)
        {
            // A finished ad clears the flag, so later entries skip the ad. Any other result
            // reports failure and throws the player out 0.1 s later.
            if (res == AdStateResult.Finish)
            {
                Kostil_FindPlayerTank = false;
                if (Event != null)
                    Event(true, res);
            }
            else
            {
                if (Event != null)
                    Event(false, res);
                Invoke("ForceOut", 0.1f);
            }
        }
        /// <summary>
        /// Invoke calls this method by its name string, so renaming it breaks the forced exit.
        /// </summary>
        [DoNotRename]
        private void ForceOut()
        {
            MonoSingleton<PlayerController>.I.VehicleControl.GetOutOfVehicleWithBlockOffer();
        }

        private void OnOutVeh(VehicleInfo veh)
        {
            if (veh == m_VI)
            {
                ControllerMiscPolice cp = MonoSingleton<ControllerMiscPolice>.I;
                // The police minimum goes back to 0 on every exit from this tank, whichever path
                // set it.
                cp.MinStar = 0;
                m_IsActivate = false;
                UserInterfaceCallback.ClickAttack -= OnClickAttack;
                if (PlayerSeatInTank != null)
                    PlayerSeatInTank.Invoke(false);
                attack = false;
            }
        }


        private void RotationTower()
        {
            Vector3 tankTowerAngle = m_Tower.rotation.eulerAngles;
            Vector3 camRot = m_Camera.rotation.eulerAngles;
            Vector3 TowerBaseAngle = m_TowerPivot.rotation.eulerAngles;

            if (camRot.y < 180f) m_Tower.rotation = Quaternion.Euler(new Vector3(-TowerBaseAngle.x, 0f, -TowerBaseAngle.z)) * Quaternion.Euler(Vector3.Lerp(new Vector3(0, camRot.y + 180f, 0), new Vector3(0, tankTowerAngle.y, 0), Time.deltaTime));
            else m_Tower.rotation = Quaternion.Euler(new Vector3(-TowerBaseAngle.x, 0f, -TowerBaseAngle.z)) * Quaternion.Euler(Vector3.Lerp(new Vector3(0, camRot.y - 180f, 0), new Vector3(0, tankTowerAngle.y, 0), Time.deltaTime));
        }
        private void Update()
        {
            if (!m_IsActivate)
            {
                // Clearing attack while inactive keeps a button that is still held from firing
                // when the player gets back in.
                attack = false;
                return;
            }
            RotationTower();
            if (attack)
                Fire();
        }

        private void Fire()
        {
            // An empty cage is refilled at once, so together with unlimited ammo the gun never
            // stops for a reload.
            if (m_Weapon.Ammo.IsEmptyCage)
                m_Weapon.InstantlyReload();
            m_Weapon.Fire();
        }
    }
}
