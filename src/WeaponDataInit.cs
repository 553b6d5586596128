/*
 * Builds the weapon catalogue as an array of WeaponData, one per weapon subtype. Get creates one
 * shared maximum FullWeaponInfo, sets WeaponData's static stat names, and passes the maximum to
 * each helper. Every helper returns a WeaponData whose items are FullWeaponInfo entries, each
 * built from a WeaponInfo through chained Set calls. Each item gets a CombatControlCreator
 * factory: ranged items share one delegate, while fists and the minigun use their own combat state
 * types. The helpers keep no state, so each call to Get builds fresh objects.
 */
using System;

public class WeaponDataInit
{
    public static WeaponData[] Get()
    {
        // Reference values shared by every category: Damage 100, MaxDispersion 1 and
        // MaxCountAmmoInCage 30. Several items set higher damage, such as 120, 150, 300 and 500,
        // so item values are not bounded by this maximum here.
        var max = new FullWeaponInfo(
            new WeaponInfo()
            {
                Damage = 100,
                MaxDispersion = 1,
                MaxCountAmmoInCage = 30
            });

        // StatsName is static, so each call to Get overwrites it for every WeaponData, in the
        // language StaticData.RUL selects at that moment. The order is damage, accuracy, ammo,
        // matching the three fields set on max.
        WeaponData.StatsName = new string[] 
        { 
            StaticData.RUL ? "Урон" : "Damage", 
            StaticData.RUL ? "Точность" : "Accuracy", 
            StaticData.RUL ? "Патроны" : "Ammo" 
        };

        // The lambda runs new on each call, so items that share this delegate still get a separate
        // CharacterRangeCombat each time the creator is invoked.
        Func<IState> rangeCombat = () => new CharacterRangeCombat();
        
        // This initializer fixes the array order: fists, pistols, submachine guns, shotguns,
        // rifles, snipers, miniguns, grenades and launchers. Grenades come before launchers here,
        // unlike the order in which the helpers are declared.
        var temp = new WeaponData[]
        {
            GetMelee(max), GetPistols(max, rangeCombat), GetAssaultRifles(max, rangeCombat), GetShotguns(max, rangeCombat),
            GetRifles(max, rangeCombat), GetSnipers(max, rangeCombat), GetMiniguns(max), GetGrenades(max, rangeCombat),
            GetRocketLaunchers(max, rangeCombat)
        };

        return temp;
    }

    /// <summary>
    /// Fists take no rangeCombat because their creator builds a CharacterFightCombat. The only
    /// setters applied are SetDamage(5) and SetMisc, so the other WeaponInfo values stay as the
    /// constructor leaves them.
    /// </summary>
    private static WeaponData GetMelee(FullWeaponInfo max)
    {
        return new WeaponData(
            (int)WeaponsSubTypes.FISTS,
            max,
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.Fists, 0, "Fists")
                    .SetDamage(5)
                    .SetMisc(5, true, true))
            { CombatControlCreator = () => new CharacterFightCombat() })
        { Name = StaticData.RUL ? "Ближний бой" : "Fists" };
    }

    /// <summary>
    /// Four G-17 variants under PISTOL, each with its own WeaponsKinds id. They differ only in the
    /// second SetBaseData argument, in dispersion and in damage (9, 10, 8, 8).
    /// </summary>
    private static WeaponData GetPistols(FullWeaponInfo max, Func<IState> rangeCombat)
    {
        return new WeaponData(
            (int)WeaponsSubTypes.PISTOL,
            max,
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.G_17, 0, "G-17")
                    .SetBaseData(12, 120, 1.7f, 0.5f)
                    .SetDispersion(0f, 0f, 0f, 0f)
                    .SetDamage(9)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, },
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.G_17_Laser, 0, "G-17 Laser")
                    .SetBaseData(12, 360, 1.7f, 0.5f)
                    .SetDispersion(0f, 0.05f, 0.01f, 0.04f)
                    .SetDamage(10)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, },
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.G_17_Muff, 0, "G-17 Silence")
                    .SetBaseData(12, 360, 1.7f, 0.5f)
                    .SetDispersion(0f, 0.025f, 0.01f, 0.015f)
                    .SetDamage(8)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, },
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.G_17_Laser_Muff, 0, "G-17 Full")
                    .SetBaseData(12, 360, 1.7f, 0.5f)
                    .SetDispersion(0f, 0f, 0.01f, 0.05f)
                    .SetDamage(8)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, })
        { Name = StaticData.RUL ? "Пистолеты" : "Pistols" };
    }

    /// <summary>
    /// Registered under WeaponsSubTypes.SUBMACHINE. The silenced variant differs in the third
    /// SetBaseData argument, in dispersion and in damage (10 against 12.5).
    /// </summary>
    private static WeaponData GetAssaultRifles(FullWeaponInfo max, Func<IState> rangeCombat)
    {
        return new WeaponData(
            (int)WeaponsSubTypes.SUBMACHINE,
            max,
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.ShotShower, 0, "ShotShower")
                    .SetBaseData(30, 900, 2, 0.1f)
                    .SetDispersion(0f, 0.05f, 0.01f, 0.025f)
                    .SetDamage(12.5f)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, },
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.ShotShower_Muff, 0, "ShotShower Silence")
                    .SetBaseData(30, 900, 1.3f, 0.1f)
                    .SetDispersion(0f, 5e-2f, 1e-2f, 0.015f)
                    .SetDamage(10)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, })
        { Name = StaticData.RUL ? "Полуавтомат" : "Submachine Gun" };
    }

    /// <summary>
    /// This is the only item whose SetProjectile call ends in 10; every other item passes 1.
    /// </summary>
    private static WeaponData GetShotguns(FullWeaponInfo max, Func<IState> rangeCombat)
    {
        return new WeaponData(
            (int)WeaponsSubTypes.SHOTGUN,
            max,
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.Stack_1798, 0, "Stack-1798")
                    .SetBaseData(8, 80, 2, 1.2f)
                    .SetDispersion(1e-2f, 0.1f, 1e-2f, 0.1f)
                    .SetDamage(120)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 10)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, })
        { Name = StaticData.RUL ? "Дробовики" : "Shotguns" };
    }

    /// <summary>
    /// Four M-2004 variants under RIFLE. Only the last passes all zeros to SetDispersion, and only
    /// the base model uses 300 as its second SetBaseData argument.
    /// </summary>
    private static WeaponData GetRifles(FullWeaponInfo max, Func<IState> rangeCombat)
    {
        return new WeaponData(
            (int)WeaponsSubTypes.RIFLE,
            max,
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.M_2004, 0, "M-2004")
                    .SetBaseData(30, 300, 3, 0.1f)
                    .SetDispersion(0f, 1e-2f, 0.002f, 1e-2f)
                    .SetDamage(10)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, },
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.M_2004_Collim, 0, "M-2004 Collimator")
                    .SetBaseData(30, 900, 3, 0.1f)
                    .SetDispersion(0f, 0.1f, 1e-2f, 5e-3f)
                    .SetDamage(20)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, },
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.M_2004_Muff, 0, "M-2004 Silence")
                    .SetBaseData(30, 900, 3, 1e-1f)
                    .SetDispersion(0f, 0.05f, 1e-2f, 5e-3f)
                    .SetDamage(15)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, },
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.M_2004_Collim_Muff, 0, "M-2004 Full")
                    .SetBaseData(30, 900, 3, 0.1f)
                    .SetDispersion(0, 0, 0, 0)
                    .SetDamage(20)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, })
        { Name = StaticData.RUL ? "Винтовки" : "Rifles" };
    }

    /// <summary>
    /// A single SV-106 item with damage 150 and zero dispersion.
    /// </summary>
    private static WeaponData GetSnipers(FullWeaponInfo max, Func<IState> rangeCombat)
    {
        return new WeaponData(
            (int)WeaponsSubTypes.SNIPER,
            max,
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.SV_106, 0, "SV-106")
                    .SetBaseData(5, 50, 3, 1.5f)
                    .SetDispersion(0f, 0f, 0f, 0f)
                    .SetDamage(150)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(5, false, true))
            { CombatControlCreator = rangeCombat, })
        { Name = StaticData.RUL ? "Снайперки" : "Snipers" };
    }

    /// <summary>
    /// Takes no rangeCombat because its creator builds a CharacterMinigunRangeCombat. It is also
    /// the only item that calls SetDelays and the only one that passes 4 as the first SetMisc
    /// argument.
    /// </summary>
    private static WeaponData GetMiniguns(FullWeaponInfo max)
    {
        return new WeaponData(
            (int)WeaponsSubTypes.MINIGUN,
            max,
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.M134, 0, "M134")
                    .SetBaseData(200, 2000, 5, 0.04f)
                    .SetDispersion(0f, 0f, 0.02f, 0.1f)
                    .SetDamage(12)
                    .SetProjectile(0, 1e2f, 2e2f, 2.5e2f, 1)
                    .SetMisc(4, false, true)
                    .SetDelays(2, 4))
            { CombatControlCreator = () => new CharacterMinigunRangeCombat(), })
        { Name = StaticData.RUL ? "Миниганы" : "Miniguns" };
    }

    /// <summary>
    /// The launcher item fires ProjectileType.Rocket. Like the grenades, it passes false as the
    /// last SetMisc argument, where the other items pass true.
    /// </summary>
    private static WeaponData GetRocketLaunchers(FullWeaponInfo max, Func<IState> rangeCombat)
    {
        return new WeaponData(
            (int)WeaponsSubTypes.LAUNCHER,
            max,
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.Decider, 0, "Decider")
                    .SetBaseData(1, 10, 3, 0.5f)
                    .SetDispersion(0f, 0f, 0f, 0f)
                    .SetDamage(500)
                    .SetProjectile((int)ProjectileType.Rocket, 1e2f, 1.5e2f, 1e3f, 1)
                    .SetMisc(5, false, false))
            { CombatControlCreator = rangeCombat, })
        { Name = StaticData.RUL ? "Ракетницы" : "Launchers" };
    }

    /// <summary>
    /// Two grenade items that differ only in WeaponsKinds id, name and ProjectileType. Neither
    /// calls SetDispersion, so dispersion stays at whatever WeaponInfo holds by default.
    /// </summary>
    private static WeaponData GetGrenades(FullWeaponInfo max, Func<IState> rangeCombat)
    {
        return new WeaponData(
            (int)WeaponsSubTypes.GRENADE,
            max,
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.F_1, 0, "Grenade_F-1")
                    .SetBaseData(1, 1000, 1, 1)
                    .SetDamage(300)
                    .SetProjectile((int)ProjectileType.Grenade_lemon, 1f, 10f, 50f, 1)
                    .SetMisc(5, false, false))
            { CombatControlCreator = rangeCombat, },
            new FullWeaponInfo(
                new WeaponInfo((int)WeaponsKinds.Holy_grenade, 0, "Grenade_Holy")
                    .SetBaseData(1, 1000, 1, 1)
                    .SetDamage(300)
                    .SetProjectile((int)ProjectileType.Grenade_holy, 1f, 10f, 50f, 1)
                    .SetMisc(5, false, false))
            { CombatControlCreator = rangeCombat, })
        { Name = StaticData.RUL ? "Гранаты" : "Grenades" };
    }
}
