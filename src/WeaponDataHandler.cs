/*
 * Watches the player's current weapon and forwards weapon switches, weapon-data changes and the
 * moment it runs out of ammo to assignable callbacks. Active binds to the player singleton's
 * weapon control. The last seen total ammo is kept so that out-of-ammo fires only on the change,
 * before the data-change callback.
 */
using System;
using UnityEngine;

public class WeaponDataHandler {
	#region PRIVATE
	PlayerWeaponControl m_WeaponControl = null;
	int m_LastFullAmmo = 0;
	#endregion PRIVATE

	#region PUBLIC
	#region NONE_STATIC
	public Action<GlobalWeapon> SwitchCurrentWeapon {
		get; set;
	}
	public Action<GlobalWeapon> ChangeCurrentWeaponData {
		get; set;
	}
	public Action<GlobalWeapon> OutOfCurrentWeaponAmmo {
		get; set;
	}

	/// <summary>
	/// True only on the step from positive to zero or below: 5 then 0 fires, but 0 then 0 does not,
	/// so it fires once each time the weapon empties.
	/// </summary>
	bool CheckOutOfAmmo( GlobalWeapon weap ) {
		int curFullAmmo = weap.Ammo.FullAmmo;
		bool outOfAmmoResult = m_LastFullAmmo > 0 && curFullAmmo <= 0;
		m_LastFullAmmo = curFullAmmo;
		return outOfAmmoResult;
	}

	/// <summary>
	/// Unsubscribes the previous control first; when the singleton is unavailable, the call does
	/// nothing.
	/// </summary>
	public void Active( bool state ) {
		if ( MonoSingleton<PlayerController>.Can ) {
			if ( m_WeaponControl != null ) {
				m_WeaponControl.ChangeCurrentWeapon -= OnChangeCurrentWeapon;
				m_WeaponControl.ChangeCurrentWeaponData -= OnChangeCurrentWeaponData;
				m_WeaponControl = null;
			}
			if ( !state ) {
				return;
			}
			m_WeaponControl = MonoSingleton<PlayerController>.I.ControlWeapon;
			m_WeaponControl.ChangeCurrentWeapon += OnChangeCurrentWeapon;
			m_WeaponControl.ChangeCurrentWeaponData += OnChangeCurrentWeaponData;
			m_LastFullAmmo = GetCurrent().Ammo.FullAmmo;
		}
	}
	GlobalWeapon GetCurrent() {
		return m_WeaponControl.CurrentWeapon;
	}

	/// <summary>
	/// Resets the ammo baseline to the new weapon, so switching to an already empty weapon is not
	/// reported as running out.
	/// </summary>
	void OnChangeCurrentWeapon() {
		GlobalWeapon weap = GetCurrent();
		m_LastFullAmmo = weap.Ammo.FullAmmo;
		if ( SwitchCurrentWeapon != null ) {
			SwitchCurrentWeapon( weap );
		}

	}

	void OnChangeCurrentWeaponData() {
		GlobalWeapon weap = GetCurrent();
		if ( CheckOutOfAmmo( weap ) ) {
			if ( OutOfCurrentWeaponAmmo != null ) {
				OutOfCurrentWeaponAmmo( weap );
			}
		}
		if ( ChangeCurrentWeaponData != null ) {
			ChangeCurrentWeaponData( weap );
		}
	}
	#endregion NONE_STATIC
	#endregion PUBLIC
}
