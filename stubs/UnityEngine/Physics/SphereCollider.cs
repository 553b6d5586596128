// Stand-in for the Unity engine (UnityEngine.SphereCollider): own code written from the game's callers.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Sphere bounds are a cube whose side is twice the radius times the largest absolute
	/// lossy-scale axis, centred on the transformed center.
	/// </summary>
	public class SphereCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private float m_Radius = 0.5f;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		internal override Bounds ComputeWorldBounds()
		{
			var t = transform;
			var s = t.lossyScale;
			float r = Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(t.TransformPoint(m_Center), Vector3.one * (2f * r));
		}
	}
}
