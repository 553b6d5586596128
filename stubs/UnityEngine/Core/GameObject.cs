// Stand-in for the Unity engine (UnityEngine.GameObject): own code written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_DontDestroyOnLoad;
		[NonSerialized] internal int m_SceneHandle;
		[NonSerialized] internal bool m_IsAsset;
		private string m_Tag = "Untagged";
		private int m_Layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components) : this(name, typeof(Transform))
		{
			foreach (var t in components) AddComponent(t);
		}

		internal GameObject(string name, Type transformType)
		{
			this.name = name;
			m_SceneHandle = SceneManager.s_ActiveHandle;
			Engine.Register(this);
			m_Transform = (Transform)Engine.CreateComponent(transformType);
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
		}

		internal bool IsAsset { get { return m_Transform.root.gameObject.m_IsAsset; } }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool isStatic { get; set; }

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored, and null becomes Untagged, unlike Unity, which gives an error
			// for a tag that is not defined.
			set { m_Tag = value ?? "Untagged"; }
		}

		public int layer
		{
			get { return m_Layer; }
			// Any int is stored here, unlike Unity, which requires a layer from 0 to 31.
			set { m_Layer = value; }
		}

		public Scene scene { get { return new Scene(m_DontDestroyOnLoad ? -1 : m_SceneHandle); } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				var p = m_Transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.RefreshHierarchy(this);
		}

		/// <summary>
		/// Plain string comparison, unlike Unity, which gives an error for an undefined tag.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType)) return ReplaceTransform(componentType);
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			}
			var c = Engine.CreateComponent(componentType);
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.RefreshState(c);
			return c;
		}

		private Transform ReplaceTransform(Type transformType)
		{
			if (m_Transform.GetType() == transformType) return m_Transform;
			var old = m_Transform;
			var t = (Transform)Engine.CreateComponent(transformType);
			t.m_GameObject = this;
			t.CopyLocal(old);
			t.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
			foreach (var c in old.m_Children) { c.m_Parent = t; t.m_Children.Add(c); }
			m_Components[0] = t;
			m_Transform = t;
			old.m_Destroyed = true;
			return t;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components) if (c is T && !c.m_Destroyed) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (var c in m_Components) if (c.GetType().Name == type && !c.m_Destroyed) return c;
			return null;
		}

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public Component[] GetComponents(Type type) { return m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray(); }

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in m_Transform.m_Children.ToArray())
				foreach (var g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray(); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }

		internal IEnumerable<GameObject> SelfAndAncestors()
		{
			for (var t = m_Transform; t != null; t = t.parent) yield return t.gameObject;
		}

		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public Component GetComponentInParent(Type type) { return SelfAndAncestors().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed && Engine.HasMessage(c, methodName))
				{
					Engine.CallMessage(c, methodName, value);
					received = true;
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			// The options argument is ignored, so no error is logged when nothing receives the
			// message, unlike Unity with RequireReceiver.
			foreach (var g in SelfAndDescendants(false).ToArray()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split('/');
				foreach (var root in Engine.LiveGameObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
				{
					var t = root.transform.Find(string.Join("/", parts.Skip(1)));
					if (parts.Length == 1) return root;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Engine.LiveGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// An undefined tag just finds nothing here, unlike Unity, which throws for a tag that is
		/// not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.LiveGameObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.LiveGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}
}
