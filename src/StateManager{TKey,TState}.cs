/*
 * Keeps states by key and switches between them. SetState calls ExitState on the old state, then
 * StartState on the new one. Asking for the current key again changes nothing. A key with no
 * state (usually the "none" key given to the constructor) leaves no state active: the old one is
 * exited and TypeCurrentState reads back the none key. Subclasses update m_CurrentState.
 */
using System.Collections.Generic;

public class StateManager<TKey, TState> where TState : class, IFixedState {
    protected const int countDefCapacity = 10;

    protected Dictionary<TKey, TState> m_States;
    protected TState m_CurrentState;
    protected TKey m_TypeCurrentState;
    protected readonly TKey m_NoneState;

    public StateManager(int cap, IEqualityComparer<TKey> comparer, TKey noneState) {
        // A negative capacity is treated as zero; a null comparer gives the default comparison.
        m_States = new Dictionary<TKey, TState>(cap < 0 ? 0 : cap, comparer);
        m_NoneState = noneState;
        m_TypeCurrentState = noneState;
    }

    public StateManager(TKey noneState) : this(countDefCapacity, null, noneState) {
    }

    /// <summary>
    /// Ключ текущего состояния (ключ "нет состояния", если активного нет)
    /// </summary>
    public TKey TypeCurrentState {
        get { return m_TypeCurrentState; }
    }

    /// <summary>
    /// Текущее состояние, null если активного нет
    /// </summary>
    public TState CurrentState {
        get { return m_CurrentState; }
    }

    public TKey NoneState {
        get { return m_NoneState; }
    }

    public int Count {
        get { return m_States.Count; }
    }

    /// <summary>
    /// Registers the state under the key. Null states are refused; a state already under the key
    /// is replaced (if it is the active one, it stays active until the next switch).
    /// </summary>
    public bool AddState(TKey key, TState state) {
        if (state == null) {
            return false;
        }
        m_States[key] = state;
        return true;
    }

    public bool RemoveState(TKey key) {
        TState state;
        if (!m_States.TryGetValue(key, out state)) {
            return false;
        }
        if (state == m_CurrentState) {
            SetState(m_NoneState);
        }
        return m_States.Remove(key);
    }

    public bool ContainsState(TKey key) {
        return m_States.ContainsKey(key);
    }

    public bool TryGetState(TKey key, out TState state) {
        return m_States.TryGetValue(key, out state);
    }

    /// <summary>
    /// Switches to the state under the key: ExitState on the old, then StartState on the new.
    /// Returns true when a state is active afterwards.
    /// </summary>
    public bool SetState(TKey key) {
        TState next;
        if (!m_States.TryGetValue(key, out next)) {
            next = null;
            key = m_NoneState;
        }
        // The same state again: nothing to restart.
        if (next == m_CurrentState && m_States.Comparer.Equals(key, m_TypeCurrentState)) {
            return next != null;
        }
        TState prev = m_CurrentState;
        // The new key is set before the callbacks, so they read the state being entered.
        m_CurrentState = null;
        m_TypeCurrentState = key;
        if (prev != null) {
            prev.ExitState();
        }
        m_CurrentState = next;
        if (next != null) {
            next.StartState();
        }
        return next != null;
    }

    /// <summary>
    /// Exits the active state, leaving none active.
    /// </summary>
    public void ResetState() {
        SetState(m_NoneState);
    }
}
