/*
 * Wraps up to three optional delegates as a state, so a state can be built inline from lambdas or
 * configured later through the setters. Each IState callback runs its delegate only when one is
 * set.
 */
using System;
/// <summary>
/// Временный тип состояния, который включает в себя 3 анонимных метода:
/// Начало, обновление и конец
/// </summary>
public class TempState : IState , IFixedState {
    private Action m_StartAct;
    private Action m_ExitAct;
    private Action m_UpdateAct;

    public TempState(Action actStart , Action actExit , Action actUpdate) {
        m_StartAct = actStart;
        m_ExitAct = actExit;
        m_UpdateAct = actUpdate;
    }

    public TempState(Action actStart , Action actExit) : this(actStart , actExit , null) {
    }

    public TempState(Action actStart) : this(actStart , null , null) {
    }

    /// <summary>
    /// Leaves all three delegates null, so every callback does nothing until a setter assigns one.
    /// </summary>
    public TempState() {
    }

    public void SetStartAction(Action act) {
        m_StartAct = act;
    }

    public void SetExitAction(Action act) {
        m_ExitAct = act;
    }

    public void SetUpdateAction(Action act) {
        m_UpdateAct = act;
    }


    #region TempState

    public void ExitState() {
        if(m_ExitAct != null)
            m_ExitAct();
    }

    public void StartState() {
        if(m_StartAct != null)
            m_StartAct();
    }

    public void UpdateState() {
        if(m_UpdateAct != null)
            m_UpdateAct();
    }
    #endregion
}
