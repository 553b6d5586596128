/*
 * Turns player input and saved progress into the character's weapon and aiming state. Init wires
 * up a character's weapon inventory, restores weapons, ammo, skins and family choices from
 * StaticData.PD, and then subscribes to inventory, combat and UI events. Inventory change events
 * are written back to StaticData.PD and re-raised through this class's own events. The owner calls
 * ManualUpdate each frame; it applies the attack and aim blockers, pushes the attack input, picks
 * the combat target for the current aim mode and updates the dispersion and sniper controls. Most
 * public methods forward to the inventory and assume Init has set it.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerWeaponControl : IChooseWeapon, IBind
{
	public const int DefaultSkin = 0;

	[SerializeField] private bool useRaycastForLookAim;
	[SerializeField] private ControllerTargetInfo m_TargetInfo;
	[SerializeField] private GetTarget m_AimTargetControl;
	[SerializeField] private Weapons.SniperRifleControl m_SniperControl;

	private CharacterInfo character;
	private WeaponInventory weaponInv;
	private StateManager m_StatesWeapons;

	~PlayerWeaponControl()
	{
		UserInterfaceCallback.ClickAttack -= OnClickAttack;
	}

	public event Action<GlobalWeapon> ChangeChoosenWeapon;
	public event Action ChangeCurrentWeapon;
	public event Action ChangeCurrentWeaponData;
	public event Action<GlobalWeapon> ChangeWeaponData;

	public int GetAvailableWeapons(GlobalWeapon[] list)
	{
		return weaponInv.GetAll(ref list);
	}

	/// <summary>
	/// Restores the saved current weapon. If it is not available, this falls back to
	/// m_DefaultWeapon and adds that weapon first when it is unavailable too, so SetCurrentWeapon
	/// receives one of the two.
	/// </summary>
	public void SetSavedCurrentWeapon()
	{
		WeaponsKinds weapon = (WeaponsKinds)StaticData.PD.CurrentWeapon;
		if (!CheckAvailable(weapon))
		{
			weapon = m_DefaultWeapon;
			if (!CheckAvailable(weapon))
			{
				AddWeapon(weapon);
			}
		}
		SetCurrentWeapon(weapon);
	}

	#region Inventory

		#region ChooseWeaponInFamily

	public void ChooseWeaponInFamily(WeaponsKinds kind)
	{
		weaponInv.ChooseWeaponInFamily(kind);
	}

	public GlobalWeapon GetCurrentChooseWeaponInFamily(WeaponsSubTypes subtype)
	{
		return weaponInv.GetCurrentChooseWeaponInFamily(subtype);
	}

	public GlobalWeapon GetCurrentChooseWeaponInFamily(WeaponsKinds kind)
	{
		// Maps the kind to its family subtype and looks up the weapon chosen for that family.
		return GetCurrentChooseWeaponInFamily(StaticDataObjects.Weapons.SubtypeByType(kind));
	}

	public bool CheckChosenWeaponInFamily(WeaponsSubTypes subType)
	{
		return weaponInv.CheckChosenInFamily(subType);
	}

	public int GetChoosedInFamilies(ref GlobalWeapon[] weapons)
	{
		return weaponInv.GetChoosedInFamilies(ref weapons);
	}

		#endregion

		#region ChangeWeapon

	public WeaponsKinds CurrentTypeWeapon
	{
		get { return (WeaponsKinds)weaponInv.CurrentTypeWeapon; }
	}

	public WeaponsSubTypes CurrentSubTypeWeapon
	{
		get { return (WeaponsSubTypes)weaponInv.CurrentSubTypeWeapon; }
	}

	public GlobalWeapon CurrentWeapon
	{
		get { return weaponInv.CurrentWeapon; }
	}

	public void SetCurrentWeapon(WeaponsKinds kind)
	{
		weaponInv.SetCurrentWeapon(kind);
	}

	public void SetCurrentWeapon(WeaponsSubTypes subType)
	{
		weaponInv.SetCurrentWeapon(subType);
	}

	private void InitStatesWeapons()
	{
	}

		#endregion

		#region Events

	/// <summary>
	/// Persists the new current weapon type before notifying listeners.
	/// </summary>
	private void OnChangeCurrentWeapon()
	{
		StaticData.PD.CurrentWeapon = weaponInv.CurrentTypeWeapon;
		if (ChangeCurrentWeapon != null)
		{
			ChangeCurrentWeapon();
		}
	}

	private void OnChangeChoosenWeapon(GlobalWeapon weapon)
	{
		// Records the chosen weapon's ID under its family type; LoadData later reads these entries
		// per subtype and casts the ID back to WeaponsKinds.
		StaticData.PD.ChosedWeapons[weapon.Info.Type] = weapon.Info.ID;
		if (ChangeChoosenWeapon != null)
		{
			ChangeChoosenWeapon(weapon);
		}
	}

	private void OnChangeCurrentWeaponData()
	{
		if (ChangeCurrentWeaponData != null)
		{
			ChangeCurrentWeaponData();
		}
	}

	private void OnChangeWeaponData(GlobalWeapon weapon)
	{
		// Stores the weapon's total ammo keyed by its type; LoadData reads this back as the
		// starting ammo.
		StaticData.PD.CountAmmoWeapons[weapon.TYPE] = weapon.Ammo.FullAmmo;
		if (ChangeWeaponData != null)
		{
			ChangeWeaponData(weapon);
		}
	}

		#endregion
	#endregion

	/// <summary>
	/// All three checks must pass: the kind has an entry in OpenedWeapons, the inventory holds it,
	/// and the skin (0 by default) is opened. The skin lookup runs only after the first two
	/// succeed.
	/// </summary>
	public bool CheckAvailable(WeaponsKinds kind, int Skin = 0)
	{
		return StaticData.PD.OpenedWeapons.ContainsKey((int)kind)
				&& weaponInv.Check(kind)
				&& CheckSkin(kind, Skin);
	}

	#region Skins

	/// <summary>
	/// The skin is saved as chosen only when it is opened and the inventory accepts the change, so
	/// a refused change leaves the saved choice as it was.
	/// </summary>
	public void ChangeSkin(WeaponsKinds kind, int Skin = 0)
	{
		if (CheckSkin(kind, Skin))
		{
			if (weaponInv.ChangeSkin(kind, Skin))
			{
				StaticData.PD.ChosedSkinWeapons[(int)kind] = Skin;
			}
		}
	}

	public bool CheckSkin(WeaponsKinds kind, int Skin = 0)
	{
		return StaticData.PD.OpenedSkinWeapons[(int)kind].Contains(Skin);
	}

	/// <summary>
	/// Adds the weapon first, then opens the skin in player data if needed and, with
	/// autoChangeSkinWhenAddSkin, equips it. After a successful add, AddWeapon calls back here, so
	/// the chain ends when the nested TryAddWeapon returns false.
	/// </summary>
	public void AddSkin(WeaponsKinds kind, int Skin = 0)
	{
		AddWeapon(kind);
		GlobalWeapon w = weaponInv.GetWeapon(kind);
		if (w != null)
		{
			if (!CheckSkin(kind, Skin))
			{
				StaticData.PD.OpenedSkinWeapons[(int)kind].Add(Skin);
				if (autoChangeSkinWhenAddSkin)
				{
					ChangeSkin(kind, Skin);
				}
			}
		}
	}

	[SerializeField]
	private bool autoChangeSkinWhenAddSkin = true;

	#endregion

	#region AddWeapon
	[SerializeField]
	private WeaponsKinds m_DefaultWeapon = WeaponsKinds.G_17;

	/// <summary>
	/// Only a weapon newly taken by the inventory is marked opened and given the default skin. An
	/// entry of -1 is raised to 1 because LoadData treats values above -1 as opened; any other
	/// existing value is kept.
	/// </summary>
	public void AddWeapon(WeaponsKinds kind)
	{
		GlobalWeapon w;
		if (weaponInv.TryAddWeapon(kind, out w))
		{
			if (StaticData.PD.OpenedWeapons[(int)kind] == -1)
			{
				StaticData.PD.OpenedWeapons[(int)kind] = 1;
			}
			AddSkin(kind, DefaultSkin);
		}
	}

	/// <summary>
	/// Does nothing when there is no current weapon; otherwise the ammo goes to the current
	/// weapon's kind, reloading according to autoReloadWhenAddWeapon.
	/// </summary>
	public void AddWeaponAmmoInCurrentWeapon(int count)
	{
		GlobalWeapon current = weaponInv.CurrentWeapon;
		if (current != null)
		{
			weaponInv.AddWeaponAmmo((WeaponsKinds)current.TYPE, count, autoReloadWhenAddWeapon);
		}
	}

	public void AddWeaponAllCages(int count)
	{
		weaponInv.AddAllWeaponCages(count);
	}

	public void AddWeaponAllAmmo(int count)
	{
		weaponInv.AddAllWeaponAmmo(count);
	}

	/// <summary>
	/// Chooses the unit: AddAmmo(kind, 3, true) adds 3 through AddWeaponCages rather than passing 3
	/// to AddWeaponAmmo.
	/// </summary>
	public void AddAmmo(WeaponsKinds kind, int count, bool countAsCages = false)
	{
		if (countAsCages)
		{
			AddWeaponCages(kind, count);
		}
		else
		{
			AddWeaponAmmo(kind, count);
		}
	}

	/// <summary>
	/// With autoAddWeaponWhenAddAmmo on, the weapon is added first so the inventory holds it when
	/// the ammo arrives. LoadData calls here with counts that may be zero, so restoring opened
	/// weapons goes through this add.
	/// </summary>
	public void AddWeaponAmmo(WeaponsKinds kind, int count)
	{
		if (autoAddWeaponWhenAddAmmo)
		{
			AddWeapon(kind);
		}
		weaponInv.AddWeaponAmmo(kind, count, autoReloadWhenAddWeapon);
	}

	public void AddWeaponCages(WeaponsKinds kind, int count)
	{
		if (autoAddWeaponWhenAddAmmo)
		{
			AddWeapon(kind);
		}
		weaponInv.AddWeaponCages(kind, count, autoReloadWhenAddWeapon);
	}

	public bool IsFullAmmo(WeaponsKinds kind)
	{
		GlobalWeapon w = weaponInv.GetWeapon(kind);
		// A kind missing from the inventory counts as not full.
		return w != null ? w.IsFullAmmo : false;
	}

	public void SetUnlimitedAmmo(WeaponsKinds kind, bool state = true)
	{
		weaponInv.SetUnlimitedAmmo(kind, state);
	}

	[SerializeField] private bool autoAddWeaponWhenAddAmmo = true;
	[SerializeField] private bool autoReloadWhenAddWeapon = true;

	public void InstantlyReload()
	{
	}

	#endregion

	public AmmoInfo GetAmmoInfo(WeaponsKinds kind)
	{
		GlobalWeapon w = weaponInv.GetWeapon(kind);
		// Returns default(AmmoInfo) when the inventory has no such weapon.
		return w != null ? w.Ammo : default(AmmoInfo);
	}

	#region Bind
	/// <summary>
	/// REMOVE and ADD touch the same handlers, so each undoes the other; any other state value is
	/// ignored. REMOVE reads character and weaponInv, so it must run while they still hold the
	/// objects that ADD subscribed to, as Init arranges.
	/// </summary>
	public void Bind(int state)
	{
		switch (state)
		{
			case (int)BindState.REMOVE:
				weaponInv.ChangeChosenWeapon -= OnChangeChoosenWeapon;
				weaponInv.ChangeCurrentWeapon -= OnChangeCurrentWeapon;
				weaponInv.ChangeCurrentWeaponData -= OnChangeCurrentWeaponData;
				weaponInv.ChangeWeaponData -= OnChangeWeaponData;

				character.CombatControl.AttackEvent -= OnAttackEvent;

				UserInterfaceCallback.ClickAttack -= OnClickAttack;
				UserInterfaceCallback.ClickReload -= OnClickReload;
				UserInterfaceCallback.ClickAim -= OnClickAimButton;
				break;

			case (int)BindState.ADD:
				weaponInv.ChangeChosenWeapon += OnChangeChoosenWeapon;
				weaponInv.ChangeCurrentWeapon += OnChangeCurrentWeapon;
				weaponInv.ChangeCurrentWeaponData += OnChangeCurrentWeaponData;
				weaponInv.ChangeWeaponData += OnChangeWeaponData;

				character.CombatControl.AttackEvent += OnAttackEvent;

				UserInterfaceCallback.ClickAttack += OnClickAttack;
				UserInterfaceCallback.ClickReload += OnClickReload;
				UserInterfaceCallback.ClickAim += OnClickAimButton;
				break;
		}
	}
	#endregion

	private void OnAttackEvent()
	{
	}

	#region Reload
	/// <summary>
	/// Func&lt;bool&gt; handlers are combined into MyFuncBool with += and -=, and the result is
	/// tested directly as a bool; while it tests true, reload clicks are ignored.
	/// </summary>
	private MyFuncBool m_BlockReload = new MyFuncBool(20);
	public event Func<bool> BlockReload
	{
		add { m_BlockReload += value; }
		remove { m_BlockReload -= value; }
	}

	private void OnClickReload()
	{
		if (m_BlockReload) { return; }

		character.CombatControl.InputData.Reload = (byte)AbilityInput.ACTIVE;
	}

	#endregion

	#region Attack
	/// <summary>
	/// Ignores clicks whose id the attack button does not claim, and a press masked by BlockAttack
	/// counts as a release. Pressing while aim is off enters ON_CLICK_ATTACK_AIM_MODE. Releasing
	/// leaves aim only if it was entered that way, so MANUAL_AIM_MODE survives the release.
	/// </summary>
	private void OnClickAttack(int id, bool state)
	{

		if (!MonoSingleton<UIGamePanel>.I.CharacterPanel.ButtonAttack.IsChar(id)) { return; }

		state = state && !m_BlockAttack;

		SetClickAttack(state);

		if (state)
		{
			if (m_IsAimMode == OFF_AIM_MODE)
			{
				AimMode = ON_CLICK_ATTACK_AIM_MODE;
			}
		}
		else if (m_IsAimMode == ON_CLICK_ATTACK_AIM_MODE)
		{
			AimMode = OFF_AIM_MODE;
		}
	}

	private bool m_ClickAttack;
	public event Action<bool> AttackEvent;
	private MyFuncBool m_BlockAttack = new MyFuncBool(20);
	public event Func<bool> BlockAttack
	{
		add { m_BlockAttack += value; }
		remove { m_BlockAttack -= value; }
	}
	/// <summary>
	/// The setter masks the request with BlockAttack, so setting true while blocked stores false;
	/// unlike OnClickAttack, it leaves the aim mode alone.
	/// </summary>
	public bool ClickAttack
	{
		get { return m_ClickAttack; }
		set
		{
			value = value && !m_BlockAttack;
			SetClickAttack(value);
		}
	}
	/// <summary>
	/// Returns early when the value is unchanged, so AttackEvent fires only on transitions. The
	/// combat input written here is written again every frame in ManualUpdate.
	/// </summary>
	private void SetClickAttack(bool state)
	{
		if (m_ClickAttack == state) { return; }
		m_ClickAttack = state;
		character.CombatControl.InputData.Attack = state ? (byte)AbilityInput.ACTIVE : (byte)AbilityInput.IDLE;
		if (AttackEvent != null)
		{
			AttackEvent(state);
		}
	}
	#endregion

	#region AimMode
	/// <summary>
	/// OFF_AIM_MODE means not aiming; MANUAL_AIM_MODE comes from the aim button or IsAim;
	/// ON_CLICK_ATTACK_AIM_MODE is entered by pressing attack while not aiming.
	/// </summary>
	public const int OFF_AIM_MODE = -1;
	public const int MANUAL_AIM_MODE = 0;
	public const int ON_CLICK_ATTACK_AIM_MODE = 1;

	private int m_IsAimMode = OFF_AIM_MODE;
	private MyFuncBool m_BlockAimMode = new MyFuncBool(20);
	public event Action<bool> AimModeEvent;
	public event Func<bool> BlockAimMode
	{
		add { m_BlockAimMode += value; }
		remove { m_BlockAimMode -= value; }
	}

	/// <summary>
	/// Toggles between off and manual; from ON_CLICK_ATTACK_AIM_MODE, the button also turns aim
	/// off.
	/// </summary>
	private void OnClickAimButton()
	{
		if (m_IsAimMode == OFF_AIM_MODE)
		{
			AimMode = MANUAL_AIM_MODE;

		}
		else
		{
			AimMode = OFF_AIM_MODE;
		}
	}
	private void SetAimMode(int state)
	{
		if (m_IsAimMode == state) { return; }
		
		AimModedActive(state);
	}

	/// <summary>
	/// Applies the mode without SetAimMode's equality check, so Init can force the target info and
	/// aim target off. AimModeEvent fires on any mode change, including manual to click-attack,
	/// where it reports true both times; it does not fire when the mode is unchanged.
	/// </summary>
	private void AimModedActive(int state)
	{
		int prevState = m_IsAimMode;
		m_IsAimMode = state;

		bool active = state != OFF_AIM_MODE;
		m_TargetInfo.Active(active);
		m_AimTargetControl.Active = active;


		if (AimModeEvent != null)
		{
			if (m_IsAimMode != prevState)
			{
				AimModeEvent(active);
			}
		}
	}

	/// <summary>
	/// While BlockAimMode tests true, any request becomes OFF_AIM_MODE.
	/// </summary>
	public int AimMode
	{
		get { return m_IsAimMode; }
		set
		{
			if (m_BlockAimMode)
			{
				value = OFF_AIM_MODE;
			}
			SetAimMode(value);
		}
	}
	public bool IsAim
	{
		get { return m_IsAimMode != OFF_AIM_MODE; }
		set
		{
			// Setting true requests MANUAL_AIM_MODE, which turns click-attack aim into manual aim
			// unless aim is blocked.
			AimMode = value ? MANUAL_AIM_MODE : OFF_AIM_MODE;
		}
	}
	public bool IsAimAttack { get { return m_IsAimMode == ON_CLICK_ATTACK_AIM_MODE; } }
	public bool IsAimManual { get { return m_IsAimMode == MANUAL_AIM_MODE; } }

	#region time
	/// <summary>
	/// When the crosshair is enabled and has no target, it searches once for the next one. If no
	/// target is found, or the crosshair is disabled, the combat target falls back to
	/// m_FakeAimTarget.
	/// </summary>
	private void AutoAimModeUpdate(float deltaTime)
	{
		PlayerCrosshair c = MonoSingleton<PlayerCrosshair>.I;

		Transform target;

		if (c.enabled)
		{
			if (!c.HAS_TARGET)
			{
				c.FindNextTarget();
			}

			if (c.HAS_TARGET)
			{
				target = c.TARGET;
			}
			else
			{
				target = m_FakeAimTarget;
			}
		}
		else
		{
			target = m_FakeAimTarget;
		}

		character.CombatControl.Target = target;
	}

	private void ManualAimModeUpdate(float deltaTime)
	{
		DisableAutoAimTarget();
		character.CombatControl.Target = m_FakeAimTarget;
	}

	private void DisableAutoAimTarget()
	{
		MonoSingleton<PlayerCrosshair>.I.DisableTarget();
	}

	/// <summary>
	/// Click-attack aim uses crosshair targets, while manual aim clears the crosshair target and
	/// aims at m_FakeAimTarget; the aim target control updates in both cases.
	/// </summary>
	private void AimModeUpdate(float deltaTime)
	{
		if (m_IsAimMode == ON_CLICK_ATTACK_AIM_MODE)
		{
			AutoAimModeUpdate(deltaTime);
		}
		else
		{
			ManualAimModeUpdate(deltaTime);
		}
		m_AimTargetControl.ManualUpdate(deltaTime);
	}

	/// <summary>
	/// Without aim, the crosshair target is cleared and the combat target is null.
	/// </summary>
	private void NoAimModeUpdate(float deltaTime)
	{
		DisableAutoAimTarget();
		character.CombatControl.Target = null;
	}

	/// <summary>
	/// Called by the owner each frame; it does nothing until the character has a CombatControl. The
	/// blockers are applied before the attack input is written, so a blocked attack is sent as IDLE
	/// on the same frame.
	/// </summary>
	public void ManualUpdate(float deltaTime)
	{
		if (character.CombatControl == null)
		{
			return;
		}
		if (m_BlockAttack)
		{
			SetClickAttack(false);
		}

		if (m_BlockAimMode)
		{
			SetAimMode(OFF_AIM_MODE);
		}

		// Rewritten every frame from m_ClickAttack, so any other value written into this input is
		// replaced here.
		character.CombatControl.InputData.Attack = m_ClickAttack ? (byte)AbilityInput.ACTIVE : (byte)AbilityInput.IDLE;

		if (IsAim)
		{
			AimModeUpdate(deltaTime);
		}
		else
		{
			NoAimModeUpdate(deltaTime);
		}

		IRangeWeapon weapon = character.CombatControl.Weapon;
		if (weapon != null)
		{
			// The weapon's dispersion ratio drives the aim bar; this is skipped when no ranged
			// weapon is equipped.
			m_TargetInfo.UI.AimBar.SetAimDispersion(weapon.Dispersion.RatioValueZeroMax);
		}
		if (m_SniperControl != null)
		{
			// The look joystick's vertical motion is passed to the sniper control inverted.
			m_SniperControl.ManualUpdate(-JoysticksManager.LookJoystick.MotionDir.y, deltaTime);
		}
	}
	#endregion

	#endregion

	#region Aim

	#region transform
	[SerializeField]
	private Transform m_FakeAimTarget;
	[SerializeField]
	private Transform m_FakeFireStartPos;
	private Vector3 m_FakeFirePoint;

	public Transform FakeAimTarget
	{
		get { return m_FakeAimTarget; }
	}

	public Vector3 FakeAimPoint
	{
		get { return m_FakeAimTarget.position; }
	}

	public Vector3 FakeFirePoint
	{
		get { return GetFirePoint(); }
	}

	/// <summary>
	/// Returns null when there is no ranged weapon or the weapon has no view.
	/// </summary>
	private Transform GetShootPoint()
	{
		IRangeWeapon weapon = character.CombatControl.Weapon;
		if (weapon == null) return null;
		IViewFireArm view = weapon.View;
		if (view == null) return null;
		return view.FirePoint.GetPoint();
	}
	private Vector3 GetFirePoint()
	{
		LookAimUpdate(m_FakeFireStartPos.forward, m_FakeFireStartPos.position);
		return m_FakeFirePoint;
	}
	/// <summary>
	/// The default fire point is 10 units along the look direction, since a Transform's forward has
	/// unit length. With raycasting on, a hit within 10000 units on any layer (triggers ignored)
	/// replaces it. The hit must lie more than 0.1 units from the weapon's shoot point (squared
	/// length above 0.01) and ahead of that point along the look direction. For example, a hit 0.05
	/// units away gives 0.0025 and is rejected.
	/// </summary>
	private void LookAimUpdate(Vector3 lookDirection, Vector3 pos)
	{
		m_FakeFirePoint = pos + lookDirection * 10;

		if (useRaycastForLookAim)
		{
			RaycastHit hit;
			bool hited = Physics.Raycast(pos, lookDirection, out hit, 10000f, -1, QueryTriggerInteraction.Ignore);
			if (hited)
			{
				Transform start = GetShootPoint();
				if (start != null)
				{
					Vector3 point = hit.point;
					Vector3 v = point - start.position;
					if (v.sqrMagnitude > 0.01f && Vector3.Dot(lookDirection, v) > 0)
					{
						m_FakeFirePoint = point;
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds a child named AimPoint under m_FakeAimTarget with zero local offset, because SetParent
	/// is told not to keep the world position.
	/// </summary>
	private void CreateFakeAimTarget(Transform parent)
	{
		new GameObject("AimPoint").transform.SetParent(m_FakeAimTarget, false);
	}

	/// <summary>
	/// For each kind whose saved OpenedWeapons value is above -1, passes its saved ammo to
	/// AddWeaponAmmo (non-positive counts become 0) and reapplies its saved skin. Then each family
	/// gets its saved choice; without one, the inventory's current choice is written to player
	/// data. This runs before Bind adds the handlers, so inventory events raised during loading do
	/// not reach them.
	/// </summary>
	private void LoadData()
	{
		int count;
		for (int i = 0; i < WeaponStaticData.CountKinds; i++)
		{
			if (StaticData.PD.OpenedWeapons.TryGetValue(i, out count) && count > -1)
			{
				int ammo = 0;
				if (StaticData.PD.CountAmmoWeapons.TryGetValue(i, out count) && count > 0)
				{
					ammo = count;
				}
				AddWeaponAmmo((WeaponsKinds)i, ammo);

				if (StaticData.PD.ChosedSkinWeapons.TryGetValue(i, out count) && count > -1)
				{
					ChangeSkin((WeaponsKinds)i, count);
				}
			}
		}

		for (int i = 0; i < WeaponStaticData.CountSubtypes; i++)
		{
			if (StaticData.PD.ChosedWeapons.TryGetValue(i, out count) && count > -1)
			{
				ChooseWeaponInFamily((WeaponsKinds)count);
			}
			else
			{
				GlobalWeapon w = GetCurrentChooseWeaponInFamily((WeaponsSubTypes)i);
				if (w != null)
				{
					StaticData.PD.ChosedWeapons[i] = w.Info.ID;
				}
			}
		}
	}

	/// <summary>
	/// Registered as a blocker for aim, attack and reload, so fists and melee disable all three.
	/// </summary>
	private bool CheckNoWeapon()
	{
		WeaponsSubTypes subtype = weaponInv.CurrentSubTypeWeaponEnum;
		return subtype == WeaponsSubTypes.FISTS || subtype == WeaponsSubTypes.MELEE;
	}

	#endregion

	/// <summary>
	/// Unbinds from the previous character before replacing it. Weapons are loaded and handlers
	/// bound only when the new character has an inventory. Afterwards aim is forced off and
	/// CheckNoWeapon is added to the three blockers.
	/// </summary>
	public void Init(CharacterInfo chara)
	{
		if (character != null)
		{
			Bind((int)BindState.REMOVE);
		}
		character = chara;

		if (character != null && character.Inventory != null)
		{
			weaponInv = character.Inventory.Weapons;

			CreateFakeAimTarget(null);

			LoadData();

			Bind((int)BindState.ADD);
		}

		AimModedActive(OFF_AIM_MODE);

		BlockAimMode += CheckNoWeapon;
		BlockAttack += CheckNoWeapon;
		BlockReload += CheckNoWeapon;
	}
	#endregion
}
