using UnityEngine;

/// <summary>
/// Визуал огнестрельного оружия: точки выстрела и прицела, звуки и вспышки.
/// </summary>
public interface IViewFireArm
{
    /// <summary>
    /// Точка вылета снарядов (игроку подменяется на точку с учётом прицела).
    /// </summary>
    ITransform FirePoint { get; set; }

    /// <summary>
    /// Точка для IK прицеливания.
    /// </summary>
    ITransform AimPoint { get; }

    ViewGunSettings Settings { set; }

    void PlayShot();

    void PlayEmptyShot();

    void PlayReload();

    /// <summary>
    /// Остановить все эффекты и звуки.
    /// </summary>
    void FullStopView();

    /// <summary>
    /// Прикрепить оружие к точке персонажа.
    /// </summary>
    void LinkToAnchor(Transform anchor);

    /// <summary>
    /// Показать/скрыть оружие.
    /// </summary>
    void ActiveView(bool state);
}
