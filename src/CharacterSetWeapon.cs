/*
 * Sets a configured weapon on the sibling inventory one time, with 100 ammo, unlimited ammo, the
 * chosen skin and the weapon made current, then removes this component.
 */
using System.Collections;
using UnityEngine;

#region CharacterInfo
public class CharacterSetWeapon : MonoBehaviour {

	[SerializeField]
	bool SetCurrentWeapon;

	public WeaponsKinds IsCurrentSetWeapon;
	public int SkinCurrentSetWeapon;

	IEnumerator Start () {
		// Waits one frame before touching the inventory.
		yield return null;
		CharacterInventory inventory = GetComponent<CharacterInventory>();
		if(SetCurrentWeapon && inventory != null)
		{
			inventory.Weapons.AddWeapon(IsCurrentSetWeapon);
			inventory.Weapons.AddWeaponAmmo(IsCurrentSetWeapon, 100, true);
			inventory.Weapons.SetUnlimitedAmmo(IsCurrentSetWeapon, true);
			inventory.Weapons.SetCurrentWeapon(IsCurrentSetWeapon);
			inventory.Weapons.CurrentWeapon.SkinID = SkinCurrentSetWeapon;

		}
		// The component is destroyed whether or not a weapon was set.
		Destroy(this);
	}
}
#endregion
