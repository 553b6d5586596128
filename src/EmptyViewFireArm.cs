using UnityEngine;

/// <summary>
/// Визуал-заглушка: ничего не показывает и не играет; точки выстрела и прицела - transform оружия
/// (или пустые, если он не задан).
/// </summary>
public class EmptyViewFireArm : IViewFireArm
{
    private ITransform m_FirePoint;
    private readonly ITransform m_AimPoint;

    public EmptyViewFireArm() : this(null)
    {
    }

    public EmptyViewFireArm(Transform tf)
    {
        m_FirePoint = m_AimPoint = new TransformBase(
            () => tf != null ? tf.position : Vector3.zero,
            () => tf != null ? tf.rotation : Quaternion.identity,
            () => tf);
    }

    public ITransform FirePoint
    {
        get { return m_FirePoint; }
        set { m_FirePoint = value; }
    }

    public ITransform AimPoint { get { return m_AimPoint; } }

    public ViewGunSettings Settings { set { } }

    public void PlayShot() { }

    public void PlayEmptyShot() { }

    public void PlayReload() { }

    public void FullStopView() { }

    public void LinkToAnchor(Transform anchor) { }

    public void ActiveView(bool state) { }
}
