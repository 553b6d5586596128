/*
 * Keeps the player's stock of three kit types in StaticData.PD and spends them on the player's
 * health, armor or vehicle, reporting each change through Events. Each count setter writes the
 * stored value, reads it back, and raises ChangeCount only if that read-back differs from the old
 * value. Each Use method first checks its CanUse property, then applies the effect, raises Use,
 * and then decrements the count. Subscribers therefore always see the Use event before the
 * ChangeCount for the same kit.
 */
using System;

public class KitControl {
	public enum EventType {
		None = 0,
		ChangeCount,
		Use
	}
	public enum AdditionalEventType {
		None = 0,
		Full,
		Dead,
		ZeroCount
	}
	public struct Args {
		public EventType EventType;
		public BonusTypes BonusType;
		public AdditionalEventType AdditionalEventType;
		public int CountKit;
	}

	public event Action<Args> Events;
	/// <summary>
	/// With no subscribers nothing is raised. Use events leave count at its default, so their
	/// CountKit is 0 rather than the remaining stock.
	/// </summary>
	void CallEvent(EventType eventType, BonusTypes bonus, AdditionalEventType addEventType, int count = 0) {
		if (Events != null)
			Events(new Args() { EventType = eventType, BonusType = bonus, AdditionalEventType = addEventType, CountKit = count });
	}

	/// <summary>
	/// Both properties go through PlayerController on every access and cache nothing, so they
	/// follow whatever player target and vehicle are current.
	/// </summary>
	ILifeControl m_PlayerLife { get { return MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl; } }
	VehicleUserMover m_PlayerVehicleLife { get { return MonoSingleton<PlayerController>.I.VehicleControl; } }

	static KitControl m_I;
	public KitControl() { }
	/// <summary>
	/// Reports whether the instance exists without creating it, unlike I, which builds it on first
	/// access.
	/// </summary>
	public static bool Can { get { return m_I != null; } }
	/// <summary>
	/// Синглтон
	/// </summary>
	public static KitControl I {
		get {
			if (m_I == null)
				m_I = new KitControl();
			return m_I;
		}
	}

	/// <summary>
	/// Может ли игрок использовать аптечку ?
	/// </summary>
	public bool CanUseFirstAidKit {
		// All three conditions must hold. For example, two kits while at full health gives false,
		// so the kit is not spent.
		get { return FirstAidKitCount > 0 && m_PlayerLife.Lived && !m_PlayerLife.HealthPoints.IsMax; }
	}
	/// <summary>
	/// Может ли игрок использовать аптечку брони ?
	/// </summary>
	public bool CanUseArmorKit {
		get { return ArmorKitCount > 0 && m_PlayerLife.Lived && !m_PlayerLife.ArmorPoints.IsMax; }
	}
	/// <summary>
	/// Может ли игрок использовать аптечку ремонта транспорта ?
	/// </summary>
	public bool CanUserRepairKit {
		// Unlike the player kits, this checks no life state, only the stock and the vehicle's
		// IsCanRepair.
		get { return RepairKitCount > 0 && m_PlayerVehicleLife.IsCanRepair; }
	}
	/// <summary>
	/// Добавить запас аптечек
	/// </summary>
	public void AddKit(TypeKit type, int count) {
		// A type not listed here changes nothing. A negative count lowers the stock through the
		// same setter and its event.
		switch (type) {
			case TypeKit.FirstAid: FirstAidKitCount += count;break;
			case TypeKit.Armor: ArmorKitCount += count; break;
			case TypeKit.Repair: RepairKitCount += count; break;
		}
	}
	/// <summary>
	/// Количество аптечек первой помощи
	/// </summary>
	public int FirstAidKitCount {
		get { return StaticData.PD.CountHealthPackage; }
		set {
			// Compares the stored value before and after the write, so adding 0 raises nothing.
			// The event carries the read-back value rather than the assigned one.
			var last = StaticData.PD.CountHealthPackage;
			StaticData.PD.CountHealthPackage = value;
			var v = StaticData.PD.CountHealthPackage;
			if (last != v)
				CallEvent(EventType.ChangeCount, BonusTypes.FirstAidKit, AdditionalEventType.None, v);
		}
	}
	/// <summary>
	/// Количество аптечек(костюмов) бронежилетов
	/// </summary>
	public int ArmorKitCount {
		get { return StaticData.PD.CountArmorPackage; }
		set {
			var last = StaticData.PD.CountArmorPackage;
			StaticData.PD.CountArmorPackage = value;
			var v = StaticData.PD.CountArmorPackage;
			if (last != v)
				CallEvent(EventType.ChangeCount, BonusTypes.ArmorKit, AdditionalEventType.None, v);
		}
	}
	public int RepairKitCount {
		get { return StaticData.PD.CountRepairKit; }
		set {
			var last = StaticData.PD.CountRepairKit;
			StaticData.PD.CountRepairKit = value;
			var v = StaticData.PD.CountRepairKit;
			if (last != v)
				CallEvent(EventType.ChangeCount, BonusTypes.RepairKit, AdditionalEventType.None, v);
		}
	}

	/// <summary>
	/// Использовать бонус кит
	/// </summary>
	public bool UseBonusKit(BonusTypes type) {
		// Any other bonus type is reported as unused by returning false.
		switch (type) {
			case BonusTypes.FirstAidKit: return UseFirstAidKit();
			case BonusTypes.ArmorKit: return UseArmorKit();
			case BonusTypes.RepairKit: return UseRepairKit();
		}
		return false;
	}

	/// <summary>
	/// Использовать аптечку первой помощи
	/// </summary>
	public bool UseFirstAidKit() {
		// With one kit left, a successful use sets health to max, raises Use, then raises
		// ChangeCount with 0.
		bool can = CanUseFirstAidKit;
		if (can) {
			m_PlayerLife.SetMaxHealth();
			CallEvent(EventType.Use, BonusTypes.FirstAidKit, AdditionalEventType.None);
			FirstAidKitCount--;
		}
		return can;
	}

	/// <summary>
	/// Использовать аптечку брони
	/// </summary>
	public bool UseArmorKit() {
		bool can = CanUseArmorKit;
		if (can) {
			m_PlayerLife.SetMaxArmor();
			CallEvent(EventType.Use, BonusTypes.ArmorKit, AdditionalEventType.None);
			ArmorKitCount--;
		}
		return can;
	}

	/// <summary>
	/// Использовать аптечку ремонта транспорта
	/// </summary>
	public bool UseRepairKit() {
		bool can = CanUserRepairKit;
		if (can) {
			m_PlayerVehicleLife.RepairVehicle();
			CallEvent(EventType.Use, BonusTypes.RepairKit, AdditionalEventType.None);
			RepairKitCount--;
		}
		return can;
	}
}
