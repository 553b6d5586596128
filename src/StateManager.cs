using System.Collections.Generic;

class StateManager : StateManager<int , IState> {
    public StateManager(int cap , IEqualityComparer<int> comparer , int noneState) : base(cap , comparer , noneState) {
    }

    public StateManager() : base(-1) {
    }

    public void ManualUpdate() {
        if(m_CurrentState != null)
            m_CurrentState.UpdateState();
    }
}

/// <summary>
/// Интерфейс активного состояния, работает по принципу IDisposable,
/// Вызов start перед активным состоянием
/// Вызов exit перед его окончанием
/// </summary>
public interface IState {
    /// <summary>
    /// Конец состояния
    /// </summary>
    void ExitState();
    /// <summary>
    /// Начало состояния
    /// </summary>
    void StartState();
    /// <summary>
    /// Обновление состояния
    /// </summary>
    void UpdateState();
}

/// <summary>
/// Interface with additional state for fixed Update
/// </summary>
public interface IFixedState {
}
