// Stand-in for the Unity engine (UnityEngine.LayerMask): own code written from the game's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A set of layers as bits. Layer names come from a fixed table (the project's tag manager).</summary>
	[Serializable]
	public struct LayerMask
	{
		[SerializeField] private int m_Mask;

		// The layers the game names; the rest of 0..31 are unnamed.
		private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 },
			{ "GunsCamera", 8 },
		};

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		/// <summary>The layer of that name, or -1 when no layer has it.</summary>
		public static int NameToLayer(string layerName)
		{
			int layer;
			return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
		}

		/// <summary>The name of the layer, or an empty string for an unnamed one.</summary>
		public static string LayerToName(int layer)
		{
			foreach (var kv in s_Layers) if (kv.Value == layer) return kv.Key;
			return string.Empty;
		}

		/// <summary>The mask of the named layers; unknown names add nothing.</summary>
		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null) throw new ArgumentNullException("layerNames");
			int mask = 0;
			foreach (var n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
