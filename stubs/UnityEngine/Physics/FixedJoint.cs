// Stand-in for the Unity engine (UnityEngine.FixedJoint): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>A joint's settings kept as state; it holds nothing and nothing breaks it by itself.</summary>
	public class FixedJoint : Component
	{
		[SerializeField] private Rigidbody m_ConnectedBody;
		[SerializeField] private float m_BreakForce = float.PositiveInfinity;
		[SerializeField] private float m_BreakTorque = float.PositiveInfinity;

		public Rigidbody connectedBody
		{
			get { return m_ConnectedBody; }
			set { m_ConnectedBody = value; }
		}

		public float breakForce
		{
			get { return m_BreakForce; }
			set { m_BreakForce = value; }
		}

		public float breakTorque
		{
			get { return m_BreakTorque; }
			set { m_BreakTorque = value; }
		}
	}
}
