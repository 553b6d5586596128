// Stand-in for the Unity engine (UnityEngine.PhysicMaterial): own code written from the game's callers.
namespace UnityEngine
{
	/// <summary>Surface values of a collider; kept as state (no friction or bounce acts).</summary>
	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
		public float bounciness;

		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}
}
