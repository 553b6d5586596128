// Stand-in for the Unity engine (UnityEngine.CapsuleCollider): own code written from the game's callers.
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		[SerializeField] private Vector3 m_Center;
		[SerializeField] private float m_Radius = 0.5f;
		[SerializeField] private float m_Height = 2f;
		[SerializeField] private int m_Direction = 1;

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

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		/// <summary>The axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
		public int direction
		{
			get { return m_Direction; }
			set { m_Direction = value; }
		}

		internal override Bounds ComputeWorldBounds()
		{
			var t = transform;
			var s = t.lossyScale;
			int axis = m_Direction < 0 || m_Direction > 2 ? 1 : m_Direction;
			float sx = Math.Abs(s.x), sy = Math.Abs(s.y), sz = Math.Abs(s.z);
			float axisScale = axis == 0 ? sx : axis == 1 ? sy : sz;
			float crossScale = axis == 0 ? Math.Max(sy, sz) : axis == 1 ? Math.Max(sx, sz) : Math.Max(sx, sy);
			float r = Math.Abs(m_Radius) * crossScale;
			float half = Math.Max(Math.Abs(m_Height) * 0.5f * axisScale - r, 0f);
			var axisDir = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
			Vector3 c = t.TransformPoint(m_Center);
			Vector3 d = t.rotation * axisDir * half;
			var b = new Bounds(c + d, Vector3.one * (2f * r));
			b.Encapsulate(new Bounds(c - d, Vector3.one * (2f * r)));
			return b;
		}
	}
}
