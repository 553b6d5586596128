// Stand-in for the Unity engine (UnityEngine.StateMachineBehaviour): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>
	/// Script on an animator state (RuntimeAnimatorController.AddStateBehaviour). Each Animator calls its
	/// own copy when the state it plays is entered, updated and left.
	/// </summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
