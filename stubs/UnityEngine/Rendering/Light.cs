// Stand-in for the Unity engine (UnityEngine.Light): own code written from the game's callers.
// A light keeps its values and lights nothing; enabled comes from Behaviour.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		[SerializeField] private float m_Intensity = 1f;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private float m_Range = 10f;
		[SerializeField] private float m_SpotAngle = 30f;

		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float range { get { return m_Range; } set { m_Range = value; } }
		public float spotAngle { get { return m_SpotAngle; } set { m_SpotAngle = value; } }
	}
}
