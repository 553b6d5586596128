/*
 * Holds global unit events as public static delegate fields preset to empty no-op handlers, so
 * they can be invoked without a null check. ResetGlobalEvents drops every subscriber by restoring
 * those no-ops.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitStaticEvents : MonoBehaviour
{
    public static System.EventHandler<DeathArgs> Death;
    public static System.EventHandler<DamageArgs> GlobalTakenDamage;
    public static MyEventHandler<FloatValue> ChangeHealth;
    public static MyEventHandler<FloatValue> ChangeArmor;

    static System.EventHandler<DamageArgs> m_EmptyDamage;
    static System.EventHandler<DeathArgs> m_EmptyDeath;
    static MyEventHandler<FloatValue>     m_EmptyChangeValue;

    static UnitStaticEvents()
    {
        m_EmptyDamage = delegate
        {};
        m_EmptyDeath = delegate
        {};
        m_EmptyChangeValue = delegate 
        {};
        ResetGlobalEvents();
    }

    public static void ResetGlobalEvents()
    {
        // Assigning replaces all of a field's subscribers at once.
        Death = m_EmptyDeath;
        GlobalTakenDamage = m_EmptyDamage;
        ChangeHealth = m_EmptyChangeValue;
        ChangeArmor = m_EmptyChangeValue;
    }
}
