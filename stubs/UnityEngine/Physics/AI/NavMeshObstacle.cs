// Stand-in for the Unity engine (UnityEngine.AI.NavMeshObstacle): own code written from the game's callers.
namespace UnityEngine.AI
{
	/// <summary>An obstacle's settings kept as state; agents move straight and do not avoid it.</summary>
	public class NavMeshObstacle : Behaviour
	{
		[SerializeField] private bool m_CarveOnlyStationary = true;

		public bool carveOnlyStationary
		{
			get { return m_CarveOnlyStationary; }
			set { m_CarveOnlyStationary = value; }
		}
	}
}
