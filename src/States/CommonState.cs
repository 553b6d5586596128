using UnityEngine;
using States;

namespace States {
    /// <summary>Для общего доступа. Можно было через статич. поля, но тут удобнее для других параметров.</summary>
    abstract class CommonState : ITimedState, IFixedState {

        protected CommonState () {
        }

        void IFixedState.StartState () {
            OnStartState ();
        }

        void IFixedState.ExitState () {
            OnExitState ();
        }

        void ITimedState.Update (float deltaTime) {
            ManualUpdate (deltaTime);
        }

        protected virtual void OnStartState () { }
        protected virtual void ManualUpdate (float deltaTime) { }
        protected virtual void OnExitState () { }

    }

}
