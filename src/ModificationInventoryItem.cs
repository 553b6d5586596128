/*
 * Applies a stored local pose to a transform chosen by clothing kind. SetModification looks up the
 * serialized entry whose key matches and copies that entry's local position, rotation and scale
 * onto the target.
 */
using System;
using UnityEngine;

public class ModificationInventoryItem : MonoBehaviour {
	[SerializeField]
	Modification[] m_Modifications;

	public void SetModification(ModificationKey key, Transform target) {
		if(target == null) {
			return;
		}

		// Only the first entry with a matching kind is applied; if none matches, the target is
		// left unchanged.
		foreach(var item in m_Modifications) {
			if(item.Key.Equals (key)) {
				item.Data.Set (target);
				break;
			}
		}
	}

	[Serializable]
	class ModificationData {
		public Vector3 LocalPos;
		public Quaternion LocalRot;
		public Vector3 LocalScale;

		public void Set(Transform target) {
			if(target == null) {
				return;
			}

			target.localPosition = LocalPos;
			target.localRotation = LocalRot;
			target.localScale = LocalScale;
		}
	}

	[Serializable]
	public struct ModificationKey {
		public ClothKinds Kind;

		public ModificationKey(ClothKinds kind) {
			this.Kind = kind;
		}

		public bool Equals(ModificationKey obj) {
			return obj.Kind == Kind;
		}

		public override bool Equals(object obj) {
			if(!(obj is ModificationKey)) {
				return false;
			}

			return ((ModificationKey)obj).Kind == this.Kind;
		}

		/// <summary>
		/// Hashing by the enum value agrees with Equals, which compares only Kind.
		/// </summary>
		public override int GetHashCode() {
			return (int)Kind;
		}
	}

	[Serializable]
	class Modification {
		public ModificationData Data;
		public ModificationKey Key;
	}
}
