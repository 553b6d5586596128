/*
 * One weapon that a character owns: its own copy of the weapon info, the skin, and the ammo in the
 * cage and in reserve. Every change of ammo raises Change, a new skin raises ChangeSkin (and
 * Change). With unlimited ammo a reload fills the cage without taking from the reserve.
 */
using System;

public class GlobalWeapon : IRangeWeaponInfo, IAmmo
{
    private readonly WeaponInfo m_Info;

    private int m_CurCountAmmoInCage;
    private int m_CountAmmo;
    private bool m_UnlimitAmmo;
    private int m_SkinID;

    /// <summary>
    /// 1 - оружие есть у персонажа, -1 - нет (семейство считает только положительные).
    /// </summary>
    public int Available = 1;

    /// <summary>
    /// Снаряды долетают мгновенно (у игрока).
    /// </summary>
    public bool IsInstantAttack;

    public event Action<GlobalWeapon> Change;
    public event Action ChangeSkin;

    public GlobalWeapon(WeaponInfo info)
    {
        m_Info = info;
    }

    public WeaponInfo Info { get { return m_Info; } }

    #region Identifier

    public int ID { get { return m_Info.ID; } }
    public int Type { get { return m_Info.Type; } }
    public string Name { get { return m_Info.Name; } }
    public string DisplayName { get { return m_Info.DisplayName; } }

    /// <summary>
    /// Вид оружия (WeaponsKinds).
    /// </summary>
    public int TYPE { get { return m_Info.ID; } }

    /// <summary>
    /// Категория оружия (WeaponsSubTypes).
    /// </summary>
    public int SUBTYPE { get { return m_Info.Type; } }

    #endregion

    #region Times and dispersion

    public float FireTime { get { return m_Info.FireTime; } }
    public float ReloadTime { get { return m_Info.ReloadTime; } }
    public float AttackTime { get { return m_Info.FireTime; } }

    public float DispersionMin { get { return m_Info.MinDispersion; } }
    public float DispersionMax { get { return m_Info.MaxDispersion; } }
    public float DispersionStep { get { return m_Info.StepDispersion; } }

    #endregion

    public int SkinID
    {
        get { return m_SkinID; }
        set
        {
            if (m_SkinID == value)
                return;
            m_SkinID = value;
            if (ChangeSkin != null)
                ChangeSkin();
            CallChange();
        }
    }

    #region Ammo

    public AmmoInfo Ammo
    {
        get
        {
            return new AmmoInfo
            {
                CurCountAmmoInCage = m_CurCountAmmoInCage,
                CountAmmo = m_CountAmmo,
                MaxCountAmmoInCage = m_Info.MaxCountAmmoInCage,
                UnlimitAmmo = m_UnlimitAmmo
            };
        }
    }

    public bool UnlimitAmmo { get { return m_UnlimitAmmo; } }

    public bool IsEmptyCage { get { return !m_Info.NoAmmo && m_CurCountAmmoInCage <= 0; } }

    public bool IsFullCage { get { return m_Info.NoAmmo || m_CurCountAmmoInCage >= m_Info.MaxCountAmmoInCage; } }

    /// <summary>
    /// Нет патронов ни в обойме, ни в запасе.
    /// </summary>
    public bool IsFullEmpty { get { return !m_Info.NoAmmo && !m_UnlimitAmmo && m_CurCountAmmoInCage <= 0 && m_CountAmmo <= 0; } }

    /// <summary>
    /// Больше патронов не взять.
    /// </summary>
    public bool IsFullAmmo { get { return m_Info.NoAmmo || m_UnlimitAmmo || m_CurCountAmmoInCage + m_CountAmmo >= m_Info.MaxCountAmmo; } }

    /// <summary>
    /// Доля заполненности обоймы, 0..1.
    /// </summary>
    public float RatioCurToMaxCage { get { return m_Info.MaxCountAmmoInCage > 0 ? (float)m_CurCountAmmoInCage / m_Info.MaxCountAmmoInCage : 1f; } }

    /// <summary>
    /// Меняет число патронов в обойме (выстрел: -1), в пределах 0..размер обоймы.
    /// </summary>
    public void AddCageAmmo(int count)
    {
        int value = m_CurCountAmmoInCage + count;
        if (value < 0) value = 0;
        if (value > m_Info.MaxCountAmmoInCage) value = m_Info.MaxCountAmmoInCage;
        if (value == m_CurCountAmmoInCage)
            return;
        m_CurCountAmmoInCage = value;
        CallChange();
    }

    /// <summary>
    /// Добавляет патроны в запас; всего патронов не больше MaxCountAmmo (если он задан).
    /// </summary>
    public void AddCountAmmo(int count)
    {
        int value = m_CountAmmo + count;
        if (m_Info.MaxCountAmmo > 0 && value + m_CurCountAmmoInCage > m_Info.MaxCountAmmo)
            value = m_Info.MaxCountAmmo - m_CurCountAmmoInCage;
        if (value < 0) value = 0;
        if (value == m_CountAmmo)
            return;
        m_CountAmmo = value;
        CallChange();
    }

    /// <summary>
    /// Добавляет count полных обойм в запас.
    /// </summary>
    public void AddCages(int count)
    {
        AddCountAmmo(count * m_Info.MaxCountAmmoInCage);
    }

    /// <summary>
    /// Перезарядка: обойма заполняется из запаса (или целиком при бесконечных патронах).
    /// </summary>
    public void ReloadCage()
    {
        int need = m_Info.MaxCountAmmoInCage - m_CurCountAmmoInCage;
        if (need <= 0)
            return;
        if (m_UnlimitAmmo)
            m_CurCountAmmoInCage = m_Info.MaxCountAmmoInCage;
        else
        {
            int take = need < m_CountAmmo ? need : m_CountAmmo;
            if (take <= 0)
                return;
            m_CountAmmo -= take;
            m_CurCountAmmoInCage += take;
        }
        CallChange();
    }

    public void SetUnlimitAmmo(bool state)
    {
        if (m_UnlimitAmmo == state)
            return;
        m_UnlimitAmmo = state;
        CallChange();
    }

    #endregion

    private void CallChange()
    {
        if (Change != null)
            Change(this);
    }
}
