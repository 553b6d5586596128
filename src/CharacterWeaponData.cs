/*
 * Finds the animation set for a weapon kind: the kind is mapped to a subtype through
 * StaticDataObjects.Weapons.SubtypeByType, and the first Animations entry with that subtype is
 * returned. If the mapping fails, nothing matches or the singleton is unavailable, a new
 * CharacterWeaponAnimations with an empty Anims array comes back instead of null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterWeaponAnimations
{
	public WeaponsSubTypes SubType;

	public AnimationInfo[] Anims;

	public CharacterWeaponAnimations()
	{
		// A fresh instance gets an empty array so its Anims can be looped over without a null
		// check.
		if (Anims == null)
		{
			Anims = new AnimationInfo[0];
		}
	}

	public void OnValidate(RuntimeAnimatorController anim)
	{
	}
}
public class CharacterWeaponData : MonoSingleton<CharacterWeaponData>
{
	/// <summary>
	/// A combat state whose start, update and exit do nothing.
	/// </summary>
	public class CharacterEmptyCombat : IState, IFixedState
	{
		public void ExitState()
		{
		}

		public void StartState()
		{
		}

		public void UpdateState()
		{
		}
	}

	public CharacterWeaponAnimations[] Animations;

	private Dictionary<int, IState> binds = new Dictionary<int, IState>(WeaponStaticData.CountKinds);

	protected override void OnAwake()
	{
	}

	public static CharacterWeaponAnimations Static_GetWeaponAnimations(WeaponsKinds kind)
	{
		if (Can)
		{
			return m_I.GetWeaponAnimations(kind);
		}
		return GetEmpty();
	}

	public CharacterWeaponAnimations GetWeaponAnimations(WeaponsKinds kind)
	{
		int subType;
		bool num = StaticDataObjects.Weapons.SubtypeByType((int)kind, out subType);
		WeaponsSubTypes weaponsSubTypes = (WeaponsSubTypes)subType;
		if (num)
		{
			for (int i = 0; i < Animations.Length; i++)
			{
				if (Animations[i].SubType == weaponsSubTypes)
				{
					return Animations[i];
				}
			}
		}
		return GetEmpty();
	}

	private static CharacterWeaponAnimations GetEmpty()
	{
		return new CharacterWeaponAnimations();
	}

	public IState GetBindCharacterWithWeapon(WeaponsKinds kind, IRangeWeapon weapon)
	{
		return null;
	}
}
