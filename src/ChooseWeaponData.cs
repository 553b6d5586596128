/// <summary>
/// Set fills the row from a GlobalWeapon: IsCurrent compares currentWeapon with SubType, which Set
/// leaves as it was, StatusAvailable needs Available of 1, and StatusActive is false only for -1.
/// </summary>
public struct ChooseWeaponData
{
	public WeaponsSubTypes SubType;

	public WeaponsKinds Kind;

	public bool StatusActive;

	public bool StatusAvailable;

	public string Description;

	public bool IsLabel;

	public bool IsCurrent;

	public void Set(GlobalWeapon weapon, int currentWeapon)
	{
		Kind = (WeaponsKinds)weapon.TYPE;
		StatusActive = true;
		Description = WeaponGameUtility.GetViewAmmo(weapon.Ammo);
		IsLabel = !weapon.Info.NoAmmo;
		IsCurrent = (currentWeapon == (int)SubType);
		StatusAvailable = weapon.Available == 1;
		StatusActive = weapon.Available != -1;
	}
}
