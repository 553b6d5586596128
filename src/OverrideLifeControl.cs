/*
 * Applies a LifeControlInfo to an object's LifeControl, changing only the groups whose flag is
 * set: health, armor, and the three protection options.
 */
using UnityEngine;

public class OverrideLifeControl {
    public static void Set(GameObject go, LifeControlInfo info) {
        var lifecontrol = go.GetComponent<LifeControl>();

        if (info.SetHP) {
            lifecontrol.SetHealth(info.CurrentHP, 0, info.MaxHP);
        }

        if (info.SetArmor) {
            lifecontrol.SetArmor(info.CurrentArmor, 0, info.MaxArmor);
        }

        if (info.IsOptions) {
            lifecontrol.Immortal = info.Immortal;
            lifecontrol.Invulnerable = info.Invulnerable;
            lifecontrol.DamageExplosionImmune = info.DamageExplosionImmune;
        }
    }
}
