// Stand-in for the Unity engine (UnityEngine.RuntimeAnimatorController, AnimatorOverrideController): own code written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>An animator controller asset: only the clips it uses and the behaviours on its states (no transitions).</summary>
	public class RuntimeAnimatorController : Object
	{
		[SerializeField] private AnimationClip[] m_AnimationClips = new AnimationClip[0];
		[NonSerialized] private readonly List<KeyValuePair<int, StateMachineBehaviour>> m_StateBehaviours = new List<KeyValuePair<int, StateMachineBehaviour>>();

		/// <summary>Stand-in: an empty controller the host fills (Unity builds controllers in the editor).</summary>
		public RuntimeAnimatorController() { }

		/// <summary>The clips the controller's states use. Settable here for the host; an override controller's are its base's, overridden.</summary>
		public AnimationClip[] animationClips
		{
			get { return GetClips(); }
			set { if (!(this is AnimatorOverrideController)) m_AnimationClips = value == null ? new AnimationClip[0] : (AnimationClip[])value.Clone(); }
		}

		internal virtual AnimationClip[] GetClips() { return (AnimationClip[])m_AnimationClips.Clone(); }

		/// <summary>Stand-in: puts a behaviour on the state so named (in any layer), as the editor does on the asset; the host builds its controllers so.</summary>
		public T AddStateBehaviour<T>(string stateName) where T : StateMachineBehaviour
		{
			var b = ScriptableObject.CreateInstance<T>();
			m_StateBehaviours.Add(new KeyValuePair<int, StateMachineBehaviour>(Animator.StringToHash(stateName), b));
			return b;
		}

		/// <summary>The behaviours on the state with this short name hash; an override controller's are its base's.</summary>
		internal virtual IEnumerable<StateMachineBehaviour> StateBehaviours(int shortNameHash)
		{
			return m_StateBehaviours.Where(kv => kv.Key == shortNameHash).Select(kv => kv.Value);
		}

		/// <summary>The clips the states play, with their names as the states' source clips (overrides replace only the played clip).</summary>
		internal virtual IEnumerable<KeyValuePair<AnimationClip, AnimationClip>> EffectiveClips()
		{
			foreach (var c in m_AnimationClips) if (c != null) yield return new KeyValuePair<AnimationClip, AnimationClip>(c, c);
		}
	}

	/// <summary>Swaps clips of a base controller for others, keyed by the original clip or its name.</summary>
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		[SerializeField] private RuntimeAnimatorController m_Controller;
		[SerializeField] private List<AnimationClip> m_Originals = new List<AnimationClip>();
		[SerializeField] private List<AnimationClip> m_Overrides = new List<AnimationClip>();

		public AnimatorOverrideController() { }

		public AnimatorOverrideController(RuntimeAnimatorController controller) { m_Controller = controller; }

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		private AnimationClip[] Originals()
		{
			if (m_Controller == null) return new AnimationClip[0];
			var clips = m_Controller.GetClips().Where(c => c != null).Distinct().ToArray();
			return clips;
		}

		private AnimationClip OverrideOf(AnimationClip original)
		{
			for (int i = 0; i < m_Originals.Count; i++)
				if (ReferenceEquals(m_Originals[i], original)) return m_Overrides[i];
			return null;
		}

		private void SetOverride(AnimationClip original, AnimationClip value)
		{
			if (original == null || Array.IndexOf(Originals(), original) < 0) return;
			int i = m_Originals.FindIndex(c => ReferenceEquals(c, original));
			if (value == null)
			{
				if (i >= 0) { m_Originals.RemoveAt(i); m_Overrides.RemoveAt(i); }
				return;
			}
			if (i >= 0) m_Overrides[i] = value;
			else { m_Originals.Add(original); m_Overrides.Add(value); }
		}

		private AnimationClip OriginalNamed(string name)
		{
			return Originals().FirstOrDefault(c => c.name == name);
		}

		/// <summary>The override of the base controller's clip so named, or that clip when it has none.</summary>
		public AnimationClip this[string name]
		{
			get
			{
				var original = OriginalNamed(name);
				if (original == null) return null;
				return OverrideOf(original) ?? original;
			}
			set { SetOverride(OriginalNamed(name), value); }
		}

		/// <summary>The override of this base clip, or the clip itself when it has none.</summary>
		public AnimationClip this[AnimationClip clip]
		{
			get
			{
				if (clip == null || Array.IndexOf(Originals(), clip) < 0) return null;
				return OverrideOf(clip) ?? clip;
			}
			set { SetOverride(clip, value); }
		}

		/// <summary>How many clips of the base controller can be overridden.</summary>
		public int overridesCount { get { return Originals().Length; } }

		public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
		{
			if (overrides == null) throw new ArgumentNullException("overrides");
			overrides.Clear();
			foreach (var c in Originals()) overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(c, OverrideOf(c)));
		}

		public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
		{
			if (overrides == null) throw new ArgumentNullException("overrides");
			foreach (var kv in overrides) SetOverride(kv.Key, kv.Value);
		}

		internal override IEnumerable<StateMachineBehaviour> StateBehaviours(int shortNameHash)
		{
			return m_Controller == null ? Enumerable.Empty<StateMachineBehaviour>() : m_Controller.StateBehaviours(shortNameHash);
		}

		internal override AnimationClip[] GetClips()
		{
			return Originals().Select(c => OverrideOf(c) ?? c).ToArray();
		}

		internal override IEnumerable<KeyValuePair<AnimationClip, AnimationClip>> EffectiveClips()
		{
			foreach (var c in Originals()) yield return new KeyValuePair<AnimationClip, AnimationClip>(c, OverrideOf(c) ?? c);
		}
	}
}
