/*
 * Weapon category record built on full weapon infos. Its stat bars unwrap the inner WeaponInfo of
 * both the item and the maximum, then compare them as fractions.
 */
using UnityEngine;

public class WeaponData : TemplateData
{
    /// <summary>
    /// This array is separate from WeaponData2.StatsName and needs three entries set before
    /// ViewStats runs.
    /// </summary>
    public static string[] StatsName;
    
    public WeaponData (int ID, FullWeaponInfo maxStats, params FullWeaponInfo[] items) : base (ID, maxStats, items) {}

    public override Stats[] ViewStats(IdentifierClass _info)
    {
        WeaponInfo info = ((_info as FullWeaponInfo).Info);
        WeaponInfo maxStats = ((MaxStats as FullWeaponInfo).Info);
        // For example, a clip of 20 against a maximum of 30 gives about 0.67. A zero maximum
        // yields 0 for damage and clip and 1 for accuracy.
        return new Stats[] {
			new Stats() {Name = StatsName[0], Value = maxStats.Damage > 0.00f ? info.Damage / maxStats.Damage : 0.00f },
			new Stats() {Name = StatsName[1], Value = maxStats.MaxDispersion > 0.00f ? 1 - info.MaxDispersion / maxStats.MaxDispersion : 1.00f },
			new Stats() {Name = StatsName[2], Value = maxStats.MaxCountAmmoInCage > 0 ? (float)info.MaxCountAmmoInCage / (float)maxStats.MaxCountAmmoInCage : 0.00f }
		};
    }
}
