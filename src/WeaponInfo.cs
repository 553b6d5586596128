/*
 * Characteristics of one weapon kind: ID is the WeaponsKinds value, Type the WeaponsSubTypes
 * category (written by TemplateData). WeaponDataInit fills them through the chained setters; each
 * GlobalWeapon gets its own copy made by the copy constructor.
 */
using System;

[Serializable]
public class WeaponInfo : IdentifierClass
{
    #region Base
    /// <summary>
    /// Размер обоймы.
    /// </summary>
    public int MaxCountAmmoInCage;
    /// <summary>
    /// Сколько патронов можно носить всего (обойма и запас).
    /// </summary>
    public int MaxCountAmmo;
    /// <summary>
    /// Время перезарядки, с.
    /// </summary>
    public float ReloadTime;
    /// <summary>
    /// Время между выстрелами, с.
    /// </summary>
    public float FireTime;
    #endregion

    #region Dispersion
    public float MinDispersion;
    public float MaxDispersion;
    /// <summary>
    /// Прирост разброса за каждый снаряд.
    /// </summary>
    public float StepDispersion;
    /// <summary>
    /// Уменьшение разброса.
    /// </summary>
    public float DecreaseDispersion;
    #endregion

    public float Damage;

    #region Projectile
    /// <summary>
    /// Вид снаряда (ProjectileType).
    /// </summary>
    public int TypeProjectile;
    public float Impulse;
    public float Speed;
    public float MaxDistance;
    /// <summary>
    /// Снарядов за выстрел (дробь).
    /// </summary>
    public int ProjsPerShot = 1;
    #endregion

    #region Misc
    /// <summary>
    /// Слот персонажа, в который кладётся оружие.
    /// </summary>
    public int SlotType;
    /// <summary>
    /// Оружие без патронов (кулаки): счётчик патронов не показывается.
    /// </summary>
    public bool NoAmmo;
    /// <summary>
    /// Снаряд может долетать мгновенно (пули); ракеты и гранаты летят.
    /// </summary>
    public bool CanInstantly;
    #endregion

    #region Delays
    /// <summary>
    /// Раскрутка перед атакой, с (миниган).
    /// </summary>
    public float PreAttackDelay;
    /// <summary>
    /// Остановка после атаки, с (миниган).
    /// </summary>
    public float PostAttackDelay;
    #endregion

    public WeaponInfo()
    {
    }

    public WeaponInfo(int id, int type, string name) : base(id, type, name)
    {
    }

    public WeaponInfo(WeaponInfo src)
    {
        Clone(src);
        MaxCountAmmoInCage = src.MaxCountAmmoInCage;
        MaxCountAmmo = src.MaxCountAmmo;
        ReloadTime = src.ReloadTime;
        FireTime = src.FireTime;
        MinDispersion = src.MinDispersion;
        MaxDispersion = src.MaxDispersion;
        StepDispersion = src.StepDispersion;
        DecreaseDispersion = src.DecreaseDispersion;
        Damage = src.Damage;
        TypeProjectile = src.TypeProjectile;
        Impulse = src.Impulse;
        Speed = src.Speed;
        MaxDistance = src.MaxDistance;
        ProjsPerShot = src.ProjsPerShot;
        SlotType = src.SlotType;
        NoAmmo = src.NoAmmo;
        CanInstantly = src.CanInstantly;
        PreAttackDelay = src.PreAttackDelay;
        PostAttackDelay = src.PostAttackDelay;
    }

    /// <param name="cage">Размер обоймы</param>
    /// <param name="ammo">Всего патронов</param>
    /// <param name="reload">Время перезарядки</param>
    /// <param name="fire">Время между выстрелами</param>
    public WeaponInfo SetBaseData(int cage, int ammo, float reload, float fire)
    {
        MaxCountAmmoInCage = cage;
        MaxCountAmmo = ammo;
        ReloadTime = reload;
        FireTime = fire;
        return this;
    }

    public WeaponInfo SetDispersion(float min, float max, float step, float decrease)
    {
        MinDispersion = min;
        MaxDispersion = max;
        StepDispersion = step;
        DecreaseDispersion = decrease;
        return this;
    }

    public WeaponInfo SetDamage(float damage)
    {
        Damage = damage;
        return this;
    }

    public WeaponInfo SetProjectile(int type, float impulse, float speed, float maxDistance, int projsPerShot = 1)
    {
        TypeProjectile = type;
        Impulse = impulse;
        Speed = speed;
        MaxDistance = maxDistance;
        ProjsPerShot = projsPerShot;
        return this;
    }

    public WeaponInfo SetMisc(int slotType, bool noAmmo, bool canInstantly)
    {
        SlotType = slotType;
        NoAmmo = noAmmo;
        CanInstantly = canInstantly;
        return this;
    }

    public WeaponInfo SetDelays(float preAttack, float postAttack)
    {
        PreAttackDelay = preAttack;
        PostAttackDelay = postAttack;
        return this;
    }
}
