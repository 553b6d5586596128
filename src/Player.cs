/*
 * Tracks the player's character through static members readable from anywhere. Awake caches the
 * CharacterInfo and marks its transform as the controlled object. Vehicle enter and exit events
 * then swap that object between the vehicle and the character. Enabling and disabling raise Active
 * with true or false for any subscribers. Context menu entries are Inspector shortcuts for giving
 * weapons and clothes.
 */
using System;
using UnityEngine;

/// <summary>
/// Характеристики игрока.
/// </summary>

public class Player : MonoBehaviour {
	public static event Action<bool> Active;

	public static CharacterInfo Info;

	/// <summary>
	/// Объект, которым сейчас управляет игрок.
	/// </summary>
	public static Transform CurrentObjectPlayerControl;

	Transform curParent;
	public static Vector3 CurrentPosition;

	bool m_IsInitEvents;

	[ContextMenu ("AddM16")]
	void AddM16() {
		if(MonoSingleton<PlayerController>.I == null) {
			return;
		}
		var inv = MonoSingleton<PlayerController>.I.PlayerTarget.Inventory;
		if(inv != null) {
			// Adds 3000 rounds for M_2004 and makes it the current weapon, only when the player
			// target has an inventory.
			MonoSingleton<PlayerController>.I.ControlWeapon.AddWeaponAmmo(WeaponsKinds.M_2004, 3000);
			MonoSingleton<PlayerController>.I.ControlWeapon.SetCurrentWeapon(WeaponsKinds.M_2004);
		}
	}

	[ContextMenu ("AddDecider")]
	void AddDecider() {
		if(MonoSingleton<PlayerController>.I == null) {
			return;
		}

		var inv = MonoSingleton<PlayerController>.I.PlayerTarget.Inventory;
		if(inv != null) {
			MonoSingleton<PlayerController>.I.ControlWeapon.AddWeaponAmmo(WeaponsKinds.Decider, 3000);
			MonoSingleton<PlayerController>.I.ControlWeapon.SetCurrentWeapon(WeaponsKinds.Decider);
		}
	}

	#region Инициализация.
	void Awake() {
		Info = GetComponent<CharacterInfo>();
		CurrentObjectPlayerControl = Info.TF;
		// The original parent is kept so OnExitVehicle can reattach the character after leaving a
		// vehicle.
		curParent = CurrentObjectPlayerControl.parent;
	}

	void OnEnable() {
		if(Active != null)
			Active(true);
	}

	void OnDisable() {
		if(Active != null)
			Active(false);
	}

	void Start() {
		InitEvents();
	}

	/// <summary>
	/// Инициализирует события Player.
	/// </summary>
	public void InitEvents() {
		if(m_IsInitEvents) {
			return;
		}

		m_IsInitEvents = true;

		if(Info.VehicleControl != null) {
			// Removing before adding keeps the handlers from being attached twice if the vehicle
			// control already held them.
			Info.VehicleControl.InVehicle -= OnSeatVehicle;
			Info.VehicleControl.OutVehicle -= OnExitVehicle;
			Info.VehicleControl.InVehicle += OnSeatVehicle;
			Info.VehicleControl.OutVehicle += OnExitVehicle;
		}
	}

	[ContextMenu ("Worker")]
	void Worker() {
		Info.Inventory.Clothes.AddAndDress (ClothKinds.Worker);
	}

	#endregion

	void ManualUpdate() {
		if(CurrentObjectPlayerControl == null) {
			return;
		}

		// Copies the controlled object's position into the static CurrentPosition; skipped while
		// nothing is controlled.
		CurrentPosition = CurrentObjectPlayerControl.position;
	}

	void OnDestroy() {
		// Clearing the static event drops every subscriber, including ones registered by other
		// objects.
		Active = null;
	}

	void OnSeatVehicle(VehicleInfo sender) {
		if(sender != null) {
			// A null vehicle leaves control on the current object.
			CurrentObjectPlayerControl = sender.TF;
		}
	}

	void OnExitVehicle(VehicleInfo sender) {
		CurrentObjectPlayerControl = Info.TF;
		// Control returns to the character, which is reattached to the parent recorded in Awake.
		Info.TF.SetParent(curParent);
	}
}
