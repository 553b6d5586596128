/*
 * Holds per-limb damage multipliers. CharacterLimbPercentDamage is a table indexed by
 * TypeCharacterLimb value: out-of-range reads give 0, out-of-range writes are ignored, negative
 * values become 0. Each CharacterLimb starts with its own copy of a static default table and reads
 * or writes only its own slot until SetPercentsDamage swaps in another table, possibly shared.
 * Limbs make their collider a trigger and forward receiver lookups to the receiver given in Init.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterLimbPercentDamage
{
	public float[] DefaultPercentsDmg;
	public CharacterLimbPercentDamage(float[] percents)
	{
		DefaultPercentsDmg = percents;
	}
	public CharacterLimbPercentDamage()
	{
		// Sized to the enum count, so the enum needs at least seven values; any slots after index
		// 6 stay 0.
		DefaultPercentsDmg = new float[CountCharacterLimb];
		DefaultPercentsDmg[0] = 200f;
		DefaultPercentsDmg[1] = 0.1f;
		DefaultPercentsDmg[2] = 0.7f;
		DefaultPercentsDmg[3] = 0.1f;
		DefaultPercentsDmg[4] = 1f;
		DefaultPercentsDmg[5] = 1f;
		DefaultPercentsDmg[6] = 5f;
	}

	/// <summary>
	/// Copies the array, so edits to the clone do not touch the original; a null array stays null.
	/// </summary>
	public CharacterLimbPercentDamage Clone()
	{
		if (DefaultPercentsDmg == null)
			return new CharacterLimbPercentDamage(null);
		float[] tmp = new float[DefaultPercentsDmg.Length];
		for(int i = 0; i < tmp.Length; i++)
		{
			tmp[i] = DefaultPercentsDmg[i];
		}
		return new CharacterLimbPercentDamage(tmp);
	}

	public float this[int key]
	{
		get
		{
			return Get(key);
		}
		set
		{
			Set(key, value);
		}
	}

	public void Set(int key, float value)
	{
		if (key < 0 || key >= DefaultPercentsDmg.Length)
			return;
		// A negative value is stored as 0, so Set(2, -1) leaves 0 in slot 2.
		DefaultPercentsDmg[key] = value < 0f ? 0f : value;
	}

	public float Get(int key)
	{
		if (key < 0 || key >= DefaultPercentsDmg.Length)
			return 0f;
		return DefaultPercentsDmg[key];
	}

	static public readonly int CountCharacterLimb = Enum.GetValues(typeof(TypeCharacterLimb)).Length;
}



public class CharacterLimb : MonoBehaviour
{
	/// <summary>
	/// Static fields are initialised before any instance is created, so the default table exists
	/// here even though it is declared below.
	/// </summary>
	CharacterLimbPercentDamage m_DamagePercents = static_DefaultPercents.Clone();
	static readonly CharacterLimbPercentDamage static_DefaultPercents = new CharacterLimbPercentDamage();

    public TypeCharacterLimb Limb;

	IReceiver mainReceiver;

	Collider cld;

	public float PercentDamage
	{
		get { return m_DamagePercents[(int)Limb]; }
		set { m_DamagePercents.Set((int)Limb, value); }
	}

	static public readonly int CountCharacterLimb = Enum.GetValues(typeof(TypeCharacterLimb)).Length;

	[NonSerialized]
	public GameObject GO;

	public void SetPercentsDamage(CharacterLimbPercentDamage percentsDmg)
	{
		// Compares references only.
		if (m_DamagePercents == percentsDmg)
			return;
		m_DamagePercents = percentsDmg;
	}

	private void Awake()
	{
		GO = gameObject;
		cld = GO.GetComponent<Collider>();
		// Requires a Collider on the same object and forces it to act as a trigger.
		cld.isTrigger = true;
	}
	public void Init(IReceiver _mainReceiver)
	{
		mainReceiver = _mainReceiver;
	}
	/// <summary>
	/// These forwarders need Init to have run first.
	/// </summary>
	public ICollisionReceiver CollisionReceiver { get { return mainReceiver.CollisionReceiver; } }
	public IEffectReceiver EffectReceiver { get { return mainReceiver.EffectReceiver; } }
	public IMeleeHitReceiver MeleeHitReceiver { get { return mainReceiver.MeleeHitReceiver; } }
	public IRangeHitReceiver RangeHitReceiver { get { return mainReceiver.RangeHitReceiver; } }
}
