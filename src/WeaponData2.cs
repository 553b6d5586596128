/*
 * Weapon category record whose stat bars compare an item with the category's maximum. Damage and
 * clip size are shown as fractions of the maximum, and accuracy as one minus the dispersion
 * fraction.
 */
using UnityEngine;

public class WeaponData2 : TemplateData {
	/// <summary>
	/// Shared by all instances; it must hold at least three bar names before ViewStats runs.
	/// </summary>
	public static string[] StatsName;

	public WeaponData2 (int ID, WeaponInfo maxStats, WeaponInfo[] items) : base (ID, maxStats, items) {}
	
	public override Stats[] ViewStats (IdentifierClass Info) {
		WeaponInfo maxStats = MaxStats as WeaponInfo;
		WeaponInfo info = Info as WeaponInfo;
		// A zero maximum gives 0 for damage and clip, but 1 for accuracy. For example, dispersion
		// 2 against a maximum of 8 gives 0.75.
		return new Stats[] {
			new Stats() {Name = StatsName[0], Value = maxStats.Damage > 0.00f ? info.Damage / maxStats.Damage : 0.00f },
			new Stats() {Name = StatsName[1], Value = maxStats.MaxDispersion > 0.00f ? 1 - info.MaxDispersion / maxStats.MaxDispersion : 1.00f },
			new Stats() {Name = StatsName[2], Value = maxStats.MaxCountAmmoInCage > 0 ? (float)info.MaxCountAmmoInCage / (float)maxStats.MaxCountAmmoInCage : 0.00f }
		};
	}
}
