/*
 * Wraps a WeaponInfo, cloning its identity into this object, and holds an optional factory for the
 * weapon's combat control state.
 */
using System;
using UnityEngine;

public class FullWeaponInfo : IdentifierClass
{
	public WeaponInfo Info;
	public Func<IState> CombatControlCreator = null;

	public FullWeaponInfo(WeaponInfo info)
	{
		Info = info;
		Clone(info);
	}

	public IState GetCombatControl
	{
		// Each read calls the factory again; with no factory set it returns null.
		get { return CombatControlCreator == null ? null : CombatControlCreator(); }
	}
}
