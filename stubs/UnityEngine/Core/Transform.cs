// Stand-in for the Unity engine (UnityEngine.Transform): own code written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] private Transform m_ParentTransform;
		[NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
		[NonSerialized] private Vector3 m_LocalPosition = Vector3.zero;
		[NonSerialized] private Quaternion m_LocalRotation = Quaternion.identity;
		[NonSerialized] private Vector3 m_LocalScale = Vector3.one;

		// The world placement as columns and translation, kept until this transform or an ancestor changes.
		[NonSerialized] private bool m_WorldValid;
		[NonSerialized] private Vector3 m_WorldX, m_WorldY, m_WorldZ, m_WorldT;

		internal Transform m_Parent
		{
			get { return m_ParentTransform; }
			set { m_ParentTransform = value; Invalidate(); }
		}

		private void Invalidate()
		{
			if (!m_WorldValid) return;
			m_WorldValid = false;
			foreach (var c in m_Children) c.Invalidate();
		}

		private void UpdateWorld()
		{
			if (m_WorldValid) return;
			Vector3 x = m_LocalRotation * new Vector3(m_LocalScale.x, 0f, 0f);
			Vector3 y = m_LocalRotation * new Vector3(0f, m_LocalScale.y, 0f);
			Vector3 z = m_LocalRotation * new Vector3(0f, 0f, m_LocalScale.z);
			var p = m_ParentTransform;
			if (p == null) { m_WorldX = x; m_WorldY = y; m_WorldZ = z; m_WorldT = m_LocalPosition; }
			else
			{
				p.UpdateWorld();
				m_WorldX = p.Linear(x); m_WorldY = p.Linear(y); m_WorldZ = p.Linear(z);
				m_WorldT = p.Linear(m_LocalPosition) + p.m_WorldT;
			}
			m_WorldValid = true;
		}

		private Vector3 Linear(Vector3 v) { return m_WorldX * v.x + m_WorldY * v.y + m_WorldZ * v.z; }

		public bool hasChanged { get; set; }

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; hasChanged = true; Invalidate(); }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = Quaternion.Normalize(value); hasChanged = true; Invalidate(); }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; hasChanged = true; Invalidate(); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				var t = this;
				while (t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }

		/// <summary>
		/// Unlike Unity, which refuses to parent a transform under itself or one of its
		/// descendants, this stub has no such check and would link a loop.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			var pos = position;
			var rot = rotation;
			var scale = lossyScale;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null)
			{
				p.m_Children.Add(this);
				var rootGo = p.root.gameObject;
				gameObject.m_SceneHandle = rootGo.m_SceneHandle;
				gameObject.m_DontDestroyOnLoad = rootGo.m_DontDestroyOnLoad;
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			hasChanged = true;
			if (gameObject != null) Engine.RefreshHierarchy(gameObject);
		}

		private static float Div(float a, float b) { return Math.Abs(b) < 1e-6f ? a : a / b; }

		public void DetachChildren()
		{
			foreach (var c in m_Children.ToArray()) c.SetParent(null, true);
		}

		/// <summary>
		/// A root transform always reports 0 in this stub; in Unity it gets its place among the
		/// scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			// Root transforms are left where they are here, while Unity reorders them among the
			// scene's root objects.
			if (m_Parent == null) return;
			var list = m_Parent.m_Children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (var c in t.m_Children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string n) { return Find(n); }

		public bool IsChildOf(Transform p)
		{
			for (var t = this; t != null; t = t.m_Parent) if (ReferenceEquals(t, p)) return true;
			return false;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			UpdateWorld();
			return Linear(p) + m_WorldT;
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }

		public Vector3 TransformVector(Vector3 v)
		{
			var r = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
			return m_Parent == null ? r : m_Parent.TransformVector(r);
		}

		public Vector3 InverseTransformVector(Vector3 v)
		{
			var r = m_Parent == null ? v : m_Parent.InverseTransformVector(v);
			r = Quaternion.Inverse(m_LocalRotation) * r;
			return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// As in the engine, a missing target leaves the rotation as it is.
		public void LookAt(Transform target) { LookAt(target, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { if (target) LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		/// <summary>Copies the placement of another transform (used when a transform is swapped for a RectTransform, and by clones).</summary>
		internal void CopyLocal(Transform other)
		{
			m_LocalPosition = other.m_LocalPosition;
			m_LocalRotation = other.m_LocalRotation;
			m_LocalScale = other.m_LocalScale;
			Invalidate();
		}
	}
}
