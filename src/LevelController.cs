using UnityEngine;

public static class LevelController
{
    /// <summary>
    /// Нет сенсорного экрана (редактор, ПК): ввод идёт мышью, а не касаниями.
    /// </summary>
    public static bool Static_IsNonTouch
    {
        get { return !Application.isMobilePlatform; }
    }
}
