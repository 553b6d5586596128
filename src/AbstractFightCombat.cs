/*
 * Base for combat states whose constructor calls the abstract Init, with shared no-op and
 * constant-result delegates.
 */
using System;

public abstract class AbstractFightCombat
{
    protected bool m_IsInit = false;
    protected static readonly Action empty = () => {};
    protected static readonly Func<int> emptyTrue = () => 1;
    protected static readonly Func<Int32> emptyFalse = () => 0;
    protected abstract void Init();

    public AbstractFightCombat()
    {
        // Init runs before any derived constructor body, so it must not rely on fields set there.
        Init();
    }
}
