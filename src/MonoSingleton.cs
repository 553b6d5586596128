/*
 * Base of the scene singletons. Awake makes the component the instance (the latest one to wake
 * wins, so a freshly loaded scene replaces a dying one) and then runs OnAwake; OnDestroy clears
 * the instance only if it is still this one and then runs Destroy; OnValidate runs Validate.
 * Subclasses never declare Awake, OnDestroy or OnValidate themselves, only the three virtuals.
 * I, m_I and Can are static, so subclasses read them inside their own static methods.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    /// <summary>
    /// Текущий экземпляр (тот же объект, что и I)
    /// </summary>
    protected static T m_I;

    /// <summary>
    /// Текущий экземпляр; null, пока ни один не проснулся
    /// </summary>
    public static T I { get { return m_I; } }

    /// <summary>
    /// Экземпляр есть и не уничтожен
    /// </summary>
    public static bool Can { get { return !ReferenceEquals(m_I, null) && (Object)m_I != null; } }

    protected void Awake()
    {
        m_I = (T)this;
        OnAwake();
    }

    protected void OnDestroy()
    {
        if (ReferenceEquals(m_I, this))
        {
            m_I = null;
        }
        Destroy();
    }

    protected void OnValidate()
    {
        Validate();
    }

    /// <summary>
    /// Вызывается из Awake после назначения экземпляра
    /// </summary>
    protected virtual void OnAwake() { }

    /// <summary>
    /// Вызывается из OnDestroy после сброса экземпляра
    /// </summary>
    protected virtual void Destroy() { }

    /// <summary>
    /// Вызывается из OnValidate (редактор)
    /// </summary>
    protected virtual void Validate() { }
}
