/*
 * One place for the game's time readings. The values come straight from UnityEngine.Time and
 * Physics each time they are read, so nothing has to advance this class. Pause(true) stops time
 * (timeScale 0) and remembers the scale it had; Pause(false) puts that scale back. A scale set
 * while paused is kept for the end of the pause instead of waking the game up.
 */
using UnityEngine;

public static class TimeManager
{
    private static bool m_Paused;
    private static float m_ScaleBeforePause = 1f;

    /// <summary>
    /// Время кадра с учетом масштаба (0 на паузе)
    /// </summary>
    public static float TimeDeltaTime { get { return Time.deltaTime; } }

    /// <summary>
    /// Время кадра без учета масштаба
    /// </summary>
    public static float UnscaledDeltaTime { get { return Time.unscaledDeltaTime; } }

    /// <summary>
    /// Шаг физики
    /// </summary>
    public static float TimeFixedDeltaTime { get { return Time.fixedDeltaTime; } }

    /// <summary>
    /// Текущий масштаб времени; 0 означает паузу
    /// </summary>
    public static float TimeScaleTime { get { return Time.timeScale; } }

    /// <summary>
    /// Кадров в секунду по последнему кадру (реальное время)
    /// </summary>
    public static int FPS
    {
        get
        {
            float dt = Time.unscaledDeltaTime;
            return dt > 0.000001f ? (int)(1f / dt + 0.5f) : 0;
        }
    }

    /// <summary>
    /// Модуль гравитации
    /// </summary>
    public static float MagnGravity { get { return Physics.gravity.magnitude; } }

    /// <summary>
    /// Задает масштаб времени. На паузе значение запоминается и применяется при снятии паузы.
    /// </summary>
    public static void SetScaleTime(float scale)
    {
        if (scale < 0f) scale = 0f;
        if (m_Paused)
        {
            m_ScaleBeforePause = scale;
            return;
        }
        Time.timeScale = scale;
    }

    /// <summary>
    /// Пауза останавливает время и запоминает прежний масштаб; снятие паузы его возвращает.
    /// Повторный вызов с тем же состоянием ничего не делает.
    /// </summary>
    public static void Pause(bool state)
    {
        if (m_Paused == state) return;
        m_Paused = state;
        if (state)
        {
            m_ScaleBeforePause = Time.timeScale;
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = m_ScaleBeforePause;
        }
    }
}
