/*
 * The visible side of a gun: fire and aim points, muzzle flash and the shot, empty-shot and reload
 * sounds, each switched by ViewGunSettings. The flash is shown for a short time after a shot.
 */
using UnityEngine;

/// <summary>
/// Gives other code the gun's fire and aim points and plays its shot, empty-shot and reload
/// effects. Both points are built on first read as TransformBase wrappers, falling back to the
/// gun's own transform when no point is assigned. PlayShot turns the flash on and starts a
/// countdown, and Update hides the flash when the countdown runs out. FullStopView, which also runs
/// on disable, hides the flash, clears the countdown and stops the audio source.
/// </summary>
public class ViewGun : MonoBehaviour, IViewFireArm
{
    [SerializeField]
    protected AudioSource AS;

    [SerializeField]
    protected AudioClip AC_Shot;
    [SerializeField]
    protected AudioClip AC_Empty;
    [SerializeField]
    protected AudioClip AC_Reload;

    /// <summary>
    /// Вспышка выстрела.
    /// </summary>
    [SerializeField]
    protected GameObject Fire;

    [SerializeField]
    private Transform m_FirePoint;
    [SerializeField]
    private Transform m_AimPoint;

    /// <summary>
    /// Сколько секунд видна вспышка.
    /// </summary>
    [SerializeField]
    private float m_FireShowTime = 0.05f;

    /// <summary>
    /// Everything is enabled by default, so a gun whose Settings is never assigned plays both sound
    /// and flash.
    /// </summary>
    protected ViewGunSettings settings = new ViewGunSettings { Audio = true, Fire = true, Bullet = true };

    private ITransform m_FirePointInfo;
    private ITransform m_AimPointInfo;
    private float m_FireTimer;

    public ITransform FirePoint
    {
        get
        {
            // Built only once; assigning null through the setter makes the next read build it
            // again from m_FirePoint.
            if (m_FirePointInfo == null)
                m_FirePointInfo = CreatePoint(m_FirePoint);
            return m_FirePointInfo;
        }
        set { m_FirePointInfo = value; }
    }

    public ITransform AimPoint
    {
        get
        {
            // The aim point falls back to the fire point's transform, then to the gun's own.
            if (m_AimPointInfo == null)
                m_AimPointInfo = CreatePoint(m_AimPoint != null ? m_AimPoint : m_FirePoint);
            return m_AimPointInfo;
        }
    }

    public ViewGunSettings Settings { set { settings = value; } }

    private ITransform CreatePoint(Transform point)
    {
        Transform tf = point != null ? point : transform;
        // The lambdas read tf on every call, so the point follows the transform as it moves.
        return new TransformBase(() => tf.position, () => tf.rotation, () => tf);
    }

    public void PlayShot()
    {
        if (Fire != null)
        {
            Fire.SetActive(settings.Fire);
            // Each shot restarts the countdown, so in rapid fire the flash stays visible until
            // m_FireShowTime after the last shot.
            m_FireTimer = m_FireShowTime;
        }
        PlaySound(AC_Shot);
    }

    public void PlayEmptyShot()
    {
        PlaySound(AC_Empty);
    }

    public void PlayReload()
    {
        PlaySound(AC_Reload);
    }

    private void PlaySound(AudioClip clip)
    {
        if (settings.Audio && AS != null && clip != null)
            AS.PlayOneShot(clip);
    }

    public void FullStopView()
    {
        if (Fire != null)
            Fire.SetActive(false);
        m_FireTimer = 0f;
        if (AS != null)
            AS.Stop();
    }

    public void LinkToAnchor(Transform anchor)
    {
        if (anchor == null)
            return;
        Transform tf = transform;
        // Passing false keeps the local values, so zeroing them puts the gun exactly on the
        // anchor's pose.
        tf.SetParent(anchor, false);
        tf.localPosition = Vector3.zero;
        tf.localRotation = Quaternion.identity;
    }

    public void ActiveView(bool state)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
            renderers[i].enabled = state;
        if (!state && Fire != null)
            Fire.SetActive(false);
    }

    protected virtual void Update()
    {
        if (m_FireTimer > 0f)
        {
            // With the default 0.05 s and 0.02 s frames, the countdown goes 0.03, 0.01, -0.01, so
            // the flash is hidden on the third frame.
            m_FireTimer -= TimeManager.TimeDeltaTime;
            if (m_FireTimer <= 0f && Fire != null)
                Fire.SetActive(false);
        }
    }

    protected virtual void OnDisable()
    {
        FullStopView();
    }
}
