using System;
using System.Collections.Generic;

/// <summary>
/// Условия (деньги, оружие, пройденные миссии) и постановка звонков в очередь телефона.
/// </summary>
public class ConditionsController
{
	private static ConditionsController m_Instance;

	public static ConditionsController Instance
	{
		get
		{
			if (m_Instance == null)
				m_Instance = new ConditionsController();
			return m_Instance;
		}
	}

	private readonly Dictionary<ConditionType, Predicate<int>> m_Conditions;

	private ConditionsController()
	{
		m_Conditions = new Dictionary<ConditionType, Predicate<int>>();
		m_Conditions[ConditionType.MONEY] = HaveMoney;
		m_Conditions[ConditionType.GUN_AVAILABLE] = HaveGun;
		m_Conditions[ConditionType.HAS_GUN_AND_AMMO] = HaveGunAndAmmo;
		m_Conditions[ConditionType.CURRENT_NUMBER_MISSION_COMPLETE] = MissionComplete;
	}

	public Predicate<int> GetCondition(ConditionType type)
	{
		Predicate<int> condition;
		if (m_Conditions.TryGetValue(type, out condition))
			return condition;
		return value => false;
	}

	/// <summary>
	/// Ставит звонок в очередь телефона
	/// </summary>
	public void Action(Caller caller)
	{
		if (MobilePhoneControl.I != null)
			MobilePhoneControl.I.AddCallerToList(caller);
	}

	//денег не меньше value
	private static bool HaveMoney(int value)
	{
		return StaticData.PD != null && StaticData.PD.Money >= value;
	}

	//оружие с номером value открыто
	private static bool HaveGun(int value)
	{
		return PlayerController.Can && PlayerController.I.ControlWeapon.CheckAvailable((WeaponsKinds)value);
	}

	//оружие открыто и к нему есть патроны
	private static bool HaveGunAndAmmo(int value)
	{
		return HaveGun(value) && PlayerController.I.ControlWeapon.GetAmmoInfo((WeaponsKinds)value).FullAmmo > 0;
	}

	//миссия с номером value пройдена (ключ MiniKostilMissionController)
	private static bool MissionComplete(int value)
	{
		return UnityEngine.PlayerPrefs.HasKey("COMPLETE_MISSION" + value);
	}
}
