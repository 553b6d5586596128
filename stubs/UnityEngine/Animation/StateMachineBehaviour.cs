// Stand-in for the Unity engine (UnityEngine.StateMachineBehaviour): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>
	/// Script on an animator state. The stand-in Animator runs no state machine, so these callbacks are
	/// only called by whoever drives them.
	/// </summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
