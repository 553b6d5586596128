// Stand-in for the Unity engine (UnityEngine.Animator): own code written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps what the game tells the animator: parameters, the state last played per layer, layer
	/// weights, IK and look-at targets. No clip moves a bone, no transition is taken, no trigger is
	/// consumed, no animation event fires. Each frame the played state's time advances by
	/// Time.deltaTime × speed, so normalizedTime grows by 1 per clip length (the controller's clip
	/// named as the state, else 1 s), and the state behaviours the controller holds on the played
	/// state (this animator's own copies) get OnStateEnter on the first frame, OnStateUpdate on the
	/// next ones and OnStateExit when another state is played on the layer. Parameters are known once
	/// set; disabling the animator resets them to their defaults and forgets the states, unless
	/// keepAnimatorControllerStateOnDisable is set.
	/// </summary>
	public class Animator : Behaviour
	{
		private enum ParamKind { Float, Int, Bool, Trigger }

		private sealed class Param
		{
			public string Name;
			public int Hash;
			public ParamKind Kind;
			public float Float;
			public int Int;
			public bool Bool;
			public float Velocity;
		}

		private sealed class LayerState
		{
			public string Name;
			public int ShortHash;
			public int FullHash;
			public float Time;
			public float Length = 1f;
		}

		private static readonly Dictionary<int, string> s_HashNames = new Dictionary<int, string>();
		private static readonly uint[] s_Crc = BuildCrcTable();

		[SerializeField] private RuntimeAnimatorController m_Controller;
		[SerializeField] private Avatar m_Avatar;
		[SerializeField] private bool m_ApplyRootMotion;
		[SerializeField] private AnimatorCullingMode m_CullingMode = AnimatorCullingMode.AlwaysAnimate;
		[SerializeField] private float m_Speed = 1f;
		[SerializeField] private bool m_FireEvents = true;
		[SerializeField] private bool m_KeepStateOnDisable;

		[NonSerialized] private readonly List<Param> m_Params = new List<Param>();
		[NonSerialized] private readonly Dictionary<int, LayerState> m_States = new Dictionary<int, LayerState>();
		[NonSerialized] private readonly Dictionary<int, LayerState> m_Entered = new Dictionary<int, LayerState>();
		[NonSerialized] private readonly Dictionary<StateMachineBehaviour, StateMachineBehaviour> m_Behaviours = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
		[NonSerialized] private readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
		[NonSerialized] private int m_LayerCount = 1;
		[NonSerialized] private readonly Vector3[] m_IKPosition = new Vector3[4];
		[NonSerialized] private readonly Quaternion[] m_IKRotation = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
		[NonSerialized] private readonly float[] m_IKPositionWeight = new float[4];
		[NonSerialized] private readonly float[] m_IKRotationWeight = new float[4];
		[NonSerialized] private readonly Vector3[] m_IKHintPosition = new Vector3[4];
		[NonSerialized] private readonly float[] m_IKHintWeight = new float[4];
		[NonSerialized] private Vector3 m_LookAtPosition;
		[NonSerialized] private float m_LookAtWeight, m_LookAtBody, m_LookAtHead = 1f, m_LookAtEyes, m_LookAtClamp = 0.5f;

		// ---- hashes ----

		/// <summary>Unity's hash of a state or parameter name: the CRC-32 of its UTF-8 bytes.</summary>
		public static int StringToHash(string name)
		{
			if (name == null) name = string.Empty;
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name)) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
			int hash = unchecked((int)(crc ^ 0xFFFFFFFFu));
			lock (s_HashNames) s_HashNames[hash] = name;
			return hash;
		}

		private static uint[] BuildCrcTable()
		{
			var table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[i] = c;
			}
			return table;
		}

		private static string NameOf(int hash)
		{
			string n;
			lock (s_HashNames) return s_HashNames.TryGetValue(hash, out n) ? n : null;
		}

		// ---- settings ----

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		public Avatar avatar { get { return m_Avatar; } set { m_Avatar = value; } }
		public bool isHuman { get { return m_Avatar != null && m_Avatar.isHuman; } }
		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
		public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public bool fireEvents { get { return m_FireEvents; } set { m_FireEvents = value; } }
		public bool keepAnimatorControllerStateOnDisable { get { return m_KeepStateOnDisable; } set { m_KeepStateOnDisable = value; } }

		/// <summary>No root motion is produced.</summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }
		public bool isMatchingTarget { get { return false; } }

		// ---- parameters ----

		/// <summary>The parameters set so far (a parameter is declared by setting it).</summary>
		public AnimatorControllerParameter[] parameters
		{
			get
			{
				return m_Params.Select(p =>
				{
					var a = new AnimatorControllerParameter();
					if (p.Name != null) a.name = p.Name;
					a.m_NameHash = p.Hash;
					return a;
				}).ToArray();
			}
		}

		public int parameterCount { get { return m_Params.Count; } }

		private Param Find(int hash)
		{
			for (int i = 0; i < m_Params.Count; i++) if (m_Params[i].Hash == hash) return m_Params[i];
			return null;
		}

		private Param Declare(int hash, string name, ParamKind kind)
		{
			var p = Find(hash);
			if (p == null)
			{
				p = new Param { Hash = hash, Name = name ?? NameOf(hash), Kind = kind };
				m_Params.Add(p);
			}
			// A parameter set through another type's setter takes that type here, whereas Unity
			// keeps the type the controller declares.
			p.Kind = kind;
			if (p.Name == null && name != null) p.Name = name;
			return p;
		}

		public void SetFloat(string name, float value) { Declare(StringToHash(name), name, ParamKind.Float).Float = value; }
		public void SetFloat(int id, float value) { Declare(id, null, ParamKind.Float).Float = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { Damp(Declare(StringToHash(name), name, ParamKind.Float), value, dampTime, deltaTime); }
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { Damp(Declare(id, null, ParamKind.Float), value, dampTime, deltaTime); }

		/// <summary>Moves the value towards the target as a critically damped spring reaching it in about dampTime.</summary>
		private static void Damp(Param p, float target, float dampTime, float deltaTime)
		{
			if (dampTime <= 0f)
			{
				p.Float = target;
				p.Velocity = 0f;
				return;
			}
			if (deltaTime <= 0f) return;
			float omega = 2f / dampTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = p.Float - target;
			float temp = (p.Velocity + omega * change) * deltaTime;
			p.Velocity = (p.Velocity - omega * temp) * exp;
			p.Float = target + (change + temp) * exp;
		}

		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { var p = Find(id); return p == null ? 0f : p.Float; }

		public void SetInteger(string name, int value) { Declare(StringToHash(name), name, ParamKind.Int).Int = value; }
		public void SetInteger(int id, int value) { Declare(id, null, ParamKind.Int).Int = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { var p = Find(id); return p == null ? 0 : p.Int; }

		public void SetBool(string name, bool value) { Declare(StringToHash(name), name, ParamKind.Bool).Bool = value; }
		public void SetBool(int id, bool value) { Declare(id, null, ParamKind.Bool).Bool = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { var p = Find(id); return p != null && p.Bool; }

		/// <summary>Raises the trigger; with no transitions to consume it, it stays raised until ResetTrigger.</summary>
		public void SetTrigger(string name) { Declare(StringToHash(name), name, ParamKind.Trigger).Bool = true; }
		public void SetTrigger(int id) { Declare(id, null, ParamKind.Trigger).Bool = true; }
		public void ResetTrigger(string name) { Declare(StringToHash(name), name, ParamKind.Trigger).Bool = false; }
		public void ResetTrigger(int id) { Declare(id, null, ParamKind.Trigger).Bool = false; }

		// ---- layers ----

		public int layerCount { get { return m_LayerCount; } }

		private int Layer(int layer)
		{
			// Any negative layer means layer 0 here, including the -1 that Play and CrossFade use
			// by default; Unity instead looks for the state in each layer. An index past the last
			// layer adds layers here, while in Unity the controller fixes layerCount.
			if (layer < 0) layer = 0;
			if (layer + 1 > m_LayerCount) m_LayerCount = layer + 1;
			return layer;
		}

		public float GetLayerWeight(int layerIndex)
		{
			float w;
			if (m_LayerWeights.TryGetValue(layerIndex, out w)) return w;
			return layerIndex == 0 ? 1f : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[Layer(layerIndex)] = Mathf.Clamp01(weight); }

		// ---- states ----

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { Enter(StringToHash(stateName), stateName, layer, normalizedTime, false); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { Enter(stateNameHash, null, layer, normalizedTime, false); }

		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { Enter(StringToHash(stateName), stateName, layer, fixedTime, true); }
		public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) { Enter(stateNameHash, null, layer, fixedTime, true); }

		/// <summary>Switches to the state at once (no blend); the transition duration is not used.</summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
		{
			Enter(StringToHash(stateName), stateName, layer, normalizedTimeOffset, false);
		}

		public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
		{
			Enter(stateHashName, null, layer, normalizedTimeOffset, false);
		}

		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
		{
			Enter(StringToHash(stateName), stateName, layer, fixedTimeOffset, true);
		}

		public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
		{
			Enter(stateHashName, null, layer, fixedTimeOffset, true);
		}

		private static string LayerPrefix(int layer) { return layer == 0 ? "Base Layer" : "Layer " + layer; }

		private void Enter(int hash, string name, int layer, float offset, bool fixedTime)
		{
			layer = Layer(layer);
			if (name == null) name = NameOf(hash);
			string shortName = name;
			int shortHash = hash, fullHash = hash;
			if (name != null)
			{
				int dot = name.LastIndexOf('.');
				if (dot >= 0)
				{
					shortName = name.Substring(dot + 1);
					shortHash = StringToHash(shortName);
				}
				else fullHash = StringToHash(LayerPrefix(layer) + "." + name);
			}
			LayerState current;
			m_States.TryGetValue(layer, out current);
			bool same = current != null && current.ShortHash == shortHash;
			// Any name or hash is accepted as a state here, whereas Unity plays only states the
			// controller holds and leaves the layer as it was for others.
			var state = same ? current : new LayerState { Name = shortName, ShortHash = shortHash, FullHash = fullHash };
			state.Length = ClipLength(shortName);
			if (float.IsNegativeInfinity(offset)) { if (!same) state.Time = 0f; }
			else state.Time = fixedTime ? offset : offset * state.Length;
			// The new state is current at once here; in Unity, GetCurrentAnimatorStateInfo shows
			// it only after the next animator update.
			m_States[layer] = state;
		}

		private float ClipLength(string stateName)
		{
			if (stateName == null || m_Controller == null) return 1f;
			foreach (var kv in m_Controller.EffectiveClips())
				if (kv.Key != null && kv.Key.name == stateName && kv.Value != null)
					return kv.Value.length > 0f ? kv.Value.length : 1f;
			return 1f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState s;
			// A layer on which nothing has been played, or which was cleared by Rebind, reports
			// all zeros here, where Unity reports the controller's default state.
			if (!m_States.TryGetValue(layerIndex, out s)) return default(AnimatorStateInfo);
			return Info(s);
		}

		private static AnimatorStateInfo Info(LayerState s)
		{
			return new AnimatorStateInfo
			{
				m_FullPathHash = s.FullHash,
				m_ShortNameHash = s.ShortHash,
				m_Length = s.Length,
				m_NormalizedTime = s.Length > 0f ? s.Time / s.Length : 0f,
				m_Speed = 1f,
			};
		}

		/// <summary>No transition is ever in progress, so there is no next state.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }

		public bool IsInTransition(int layerIndex) { return false; }

		/// <summary>Advances the played states by deltaTime × speed and calls their behaviours.</summary>
		public void Update(float deltaTime)
		{
			Advance(deltaTime * m_Speed);
			RunBehaviours();
		}

		internal override void EngineUpdate() { Update(Time.deltaTime); }

		/// <summary>Enter for a state played since the last update (after Exit for the one it replaced), else Update.</summary>
		private void RunBehaviours()
		{
			foreach (var kv in m_States.ToArray())
			{
				LayerState entered;
				m_Entered.TryGetValue(kv.Key, out entered);
				if (entered == kv.Value)
				{
					foreach (var b in Behaviours(entered)) b.OnStateUpdate(this, Info(entered), kv.Key);
					continue;
				}
				m_Entered[kv.Key] = kv.Value;
				if (entered != null) foreach (var b in Behaviours(entered)) b.OnStateExit(this, Info(entered), kv.Key);
				foreach (var b in Behaviours(kv.Value)) b.OnStateEnter(this, Info(kv.Value), kv.Key);
			}
		}

		/// <summary>This animator's copies of the behaviours the controller holds on the state, as the engine makes one set per animator.</summary>
		private List<StateMachineBehaviour> Behaviours(LayerState s)
		{
			var list = new List<StateMachineBehaviour>();
			if (m_Controller == null) return list;
			foreach (var b in m_Controller.StateBehaviours(s.ShortHash))
			{
				StateMachineBehaviour own;
				if (!m_Behaviours.TryGetValue(b, out own)) m_Behaviours[b] = own = Instantiate(b);
				list.Add(own);
			}
			return list;
		}

		private void Advance(float dt)
		{
			if (dt == 0f) return;
			foreach (var s in m_States.Values)
			{
				s.Time += dt;
				if (s.Time < 0f) s.Time = 0f;
			}
		}

		/// <summary>Back to the controller's defaults: parameters zeroed, no state played, layer weights reset.</summary>
		public void Rebind()
		{
			foreach (var p in m_Params)
			{
				p.Float = 0f;
				p.Int = 0;
				p.Bool = false;
				p.Velocity = 0f;
			}
			m_States.Clear();
			m_Entered.Clear();
			m_LayerWeights.Clear();
		}

		private void OnDisable()
		{
			if (!m_KeepStateOnDisable) Rebind();
		}

		// ---- humanoid ----

		/// <summary>The descendant transform named after the bone ("Hips", "LeftHand"...), or null.</summary>
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			var root = transform;
			if (root == null) return null;
			// The bone is looked up by its enum name among the descendants, whatever the avatar
			// is. Unity maps it through a humanoid avatar and gives null for a non-human one.
			return FindDescendant(root, humanBoneId.ToString());
		}

		private static Transform FindDescendant(Transform t, string name)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				var c = t.GetChild(i);
				if (c.name == name) return c;
			}
			for (int i = 0; i < t.childCount; i++)
			{
				var found = FindDescendant(t.GetChild(i), name);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>
		/// IK goals and hints are only stored and read back here, and nothing moves a limb; Unity
		/// accepts them only during OnAnimatorIK or OnStateIK and blends the limb toward them.
		/// </summary>
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_IKPosition[Goal(goal)] = goalPosition; }
		public Vector3 GetIKPosition(AvatarIKGoal goal) { return m_IKPosition[Goal(goal)]; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { m_IKRotation[Goal(goal)] = goalRotation; }
		public Quaternion GetIKRotation(AvatarIKGoal goal) { return m_IKRotation[Goal(goal)]; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_IKPositionWeight[Goal(goal)] = Mathf.Clamp01(value); }
		public float GetIKPositionWeight(AvatarIKGoal goal) { return m_IKPositionWeight[Goal(goal)]; }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { m_IKRotationWeight[Goal(goal)] = Mathf.Clamp01(value); }
		public float GetIKRotationWeight(AvatarIKGoal goal) { return m_IKRotationWeight[Goal(goal)]; }
		public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { m_IKHintPosition[Hint(hint)] = hintPosition; }
		public Vector3 GetIKHintPosition(AvatarIKHint hint) { return m_IKHintPosition[Hint(hint)]; }
		public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { m_IKHintWeight[Hint(hint)] = Mathf.Clamp01(value); }
		public float GetIKHintPositionWeight(AvatarIKHint hint) { return m_IKHintWeight[Hint(hint)]; }

		private static int Goal(AvatarIKGoal goal)
		{
			int i = (int)goal;
			if (i < 0 || i > 3) throw new IndexOutOfRangeException("Invalid AvatarIKGoal " + i);
			return i;
		}

		private static int Hint(AvatarIKHint hint)
		{
			int i = (int)hint;
			if (i < 0 || i > 3) throw new IndexOutOfRangeException("Invalid AvatarIKHint " + i);
			return i;
		}

		public void SetLookAtPosition(Vector3 lookAtPosition) { m_LookAtPosition = lookAtPosition; }

		public void SetLookAtWeight(float weight) { SetLookAtWeight(weight, 0f, 1f, 0f, 0.5f); }
		public void SetLookAtWeight(float weight, float bodyWeight) { SetLookAtWeight(weight, bodyWeight, 1f, 0f, 0.5f); }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) { SetLookAtWeight(weight, bodyWeight, headWeight, 0f, 0.5f); }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight) { SetLookAtWeight(weight, bodyWeight, headWeight, eyesWeight, 0.5f); }

		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight)
		{
			m_LookAtWeight = Mathf.Clamp01(weight);
			m_LookAtBody = Mathf.Clamp01(bodyWeight);
			m_LookAtHead = Mathf.Clamp01(headWeight);
			m_LookAtEyes = Mathf.Clamp01(eyesWeight);
			m_LookAtClamp = Mathf.Clamp01(clampWeight);
		}
	}
}
