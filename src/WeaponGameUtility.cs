/// <summary>
/// Утилита для оружия в игре
/// </summary>
public class WeaponGameUtility
{
    /// <summary>
    /// Получить количество патронов в обойме в виде строки
    /// </summary>
    /// <param name="ammo">Информация о патронах</param>
    public static string GetViewAmmo(AmmoInfo ammo)
    {
        string view = ammo.CurCountAmmoInCage + "/";
        view += ammo.UnlimitAmmo ? "-" : ammo.CountAmmo.ToString();
        return view;
    }

    /// <summary>
    /// Получить количество патронов в обойме в виде строки с подцветкой
    /// </summary>
    /// <param name="ammo">Информация о патронах</param>
    public static string GetViewAmmoWithColor(AmmoInfo ammo)
    {
        string view = ammo.UnlimitAmmo ? "-" : ammo.CountAmmo.ToString();
        return ammo.CurCountAmmoInCage.ToString() + "<color=#ffffff90>/" + view + "</color>";
    }
}
