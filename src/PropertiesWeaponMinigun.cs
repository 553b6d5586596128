/*
 * Minigun that spins its barrels up while fire is held and spins them down afterwards. It reports
 * Ready only at full speed with ammo left. Fire marks the current frame as firing and starts a
 * single Rotating coroutine. That coroutine keeps changing the normalized speed and passes it to
 * the minigun view, and it ends when the speed falls back to zero.
 */
using System.Collections;

using UnityEngine;



public class PropertiesWeaponMinigun : PropertiesWeapon
{
    private float m_ResidueTime;

    private IviewFireArmMinigun m_ViewControlMinigun;

    private Coroutine m_Rotating;


    private bool m_StillFire;


    public override bool Fire()
    {
        m_StillFire = true;

        // The handle keeps a second spin coroutine from starting while one is running.
        if (m_Rotating == null)
        {
            m_Rotating = StartCoroutine(Rotating());
        }

        return base.Fire();
    }

    new void Awake()
    {
        base.Awake();

        m_ViewControlMinigun = m_ViewControl as IviewFireArmMinigun;
    }

    IEnumerator Rotating()
    {
        RotatingParams rotParams = m_ViewControlMinigun.MinigunRotatingParams;


        // Starts above zero so the loop runs at least once.
        float currentSpeed = 0.01f;

        while (currentSpeed > 0)
        {
            if (GameController.Paused)
            {
                yield return null;
                continue;
            }

            bool emptyCage = weaponInfo.IsEmptyCage;

            // Full speed takes PreAttackDelay seconds, and stopping takes PostAttackDelay. With a
            // delay of 0.5 and dt of 0.02, the speed moves 0.04 per frame.
            float addSpeed = (m_StillFire ? (1f / weaponInfo.Info.PreAttackDelay) : (1f / weaponInfo.Info.PostAttackDelay)) * TimeManager.TimeDeltaTime;

            currentSpeed = Mathf.Clamp01(m_StillFire ? (currentSpeed + addSpeed) : (currentSpeed - addSpeed));


            if (!emptyCage && currentSpeed >= 1 && SG != StateGun.Reload)
            {
                SG = StateGun.Ready;
            }
            else if (SG != StateGun.Reload && !emptyCage)
            {
                SG = StateGun.PrepareReady;
            }


            rotParams.NormalizedSpeed = currentSpeed;
            rotParams.IsFire = m_StillFire && !emptyCage;

            m_ViewControlMinigun.MinigunRotatingParams = rotParams;


            // Cleared each frame, so Fire must be called every frame to keep spinning up.
            m_StillFire = false;

            yield return null;
        }

        m_Rotating = null;
    }

    protected override void DisableActionsGun()
    {
        base.DisableActionsGun();

        // Stopping and dropping the handle lets the next Fire start a fresh coroutine.
        if (m_Rotating != null)
        {
            StopCoroutine(m_Rotating);
        }
        m_Rotating = null;
    }

    protected override void OnEnable()
    {
        SG = StateGun.PrepareReady;
    }
}
