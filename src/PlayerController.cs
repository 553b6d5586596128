using System;
using UnityEngine;

/// <summary>
/// Класс переменной сцены который управляет пользовательским интерфейсом и отвечает за определенные функции игрока, при взаимодействии с пк тут собранно все управление
/// </summary>
public class PlayerController : MonoSingleton<PlayerController>
{
	[SerializeField]
	private bool TestPhysicsOffSync;

	public CharacterInfo PlayerTarget;

	#region Модули

	public readonly PlayerLifeControl LifeControl;
	[SerializeField]
	private PlayerLifeControl m_LifeControl = new PlayerLifeControl();

	private PlayerController.MediatorDeath deathPlayer = new PlayerController.MediatorDeath();

	public readonly PlayerController.CurrencyControl ControlCurrency = new PlayerController.CurrencyControl();

	public readonly PlayerWeaponControl ControlWeapon;
	[SerializeField]
	private PlayerWeaponControl m_ControlWeapon = new PlayerWeaponControl();

	public readonly PlayerController.ClothControl ControlCloth = new PlayerController.ClothControl();

	public readonly ThirdPersonUserControl MoveControl = new ThirdPersonUserControl();

	public readonly VehicleUserMover VehicleControl;
	[SerializeField]
	private VehicleUserMover m_VehicleControl = new VehicleUserMover();

	private MoneyWhenDestroyUnit m_MoneyWhenDestroyUnit;

	private BB bb;

	[SerializeField]
	private WeaponsKinds[] m_AddStartPackWeapons;
	[SerializeField]
	private bool AddInStartPack = true;

	#endregion

	public PlayerController()
	{
		this.ControlWeapon = this.m_ControlWeapon;
		this.VehicleControl = this.m_VehicleControl;
		this.LifeControl = this.m_LifeControl;
	}

	protected override void OnAwake()
	{
		if(this.TestPhysicsOffSync) Physics.autoSyncTransforms = false;
	}

	/// <summary>
	/// Метод вызывается при уничтожении компонента, отписка от эвентов и тд
	/// </summary>
	protected override void Destroy()
	{
		GlobalEventInGame.SetDefault();
	}

	#region Check

	/// <summary>
	/// Проверка установлен ли ИИ на героя
	/// </summary>
	/// <returns>Состояние управления ИИ</returns>
	public bool CheckAIControl()
	{
		return this.PlayerTarget.AI.IsActive;
	}

	/// <summary>
	/// Проверка не в состоянии ли падения главный герой
	/// </summary>
	/// <returns>Возвращает состояние падения</returns>
	public bool CheckFallState()
	{
		return this.PlayerTarget.MoveControl.IsFallState;
	}

	/// <summary>
	/// Проверка не заходил ли герой в рагдоллхит состояние
	/// </summary>
	/// <returns>Возвращает состояние рагдолла</returns>
	public bool CheckRagdoll()
	{
		return this.PlayerTarget.MoveControl.IsRagdoll;
	}

	/// <summary>
	/// Проверка не работает ли калькулятор смерти
	/// </summary>
	/// <returns>Возвращает состояние смерти</returns>
	public bool CheckDeath()
	{
		return !this.PlayerTarget.LifeControl.Lived;
	}

	/// <summary>
	/// Проверка сидит ли герой в тачке
	/// </summary>
	/// <returns>Возвращает состояние "сидит ли в машине"</returns>
	public bool CheckInVehicle()
	{
		return this.VehicleControl.CharacterInVehicle();
	}

	#endregion

	/// <summary>
	/// Связать интерфейс игрока с логикой игрока
	/// </summary>
	private void BindUserControlAndLogicCharacter()
	{
		if(this.PlayerTarget == null) return;
		// Привязка методов

		this.ControlWeapon.BlockAimMode += this.CheckFallState;
		this.ControlWeapon.BlockAimMode += this.CheckRagdoll;
		this.ControlWeapon.BlockAimMode += this.CheckDeath;
		this.ControlWeapon.BlockAimMode += this.CheckAIControl;

		this.ControlWeapon.BlockAttack += this.CheckFallState;
		this.ControlWeapon.BlockAttack += this.CheckRagdoll;
		this.ControlWeapon.BlockAttack += this.CheckDeath;

		this.ControlWeapon.BlockReload += this.CheckFallState;
		this.ControlWeapon.BlockReload += this.CheckRagdoll;
		this.ControlWeapon.BlockReload += this.CheckDeath;
	}

	/// <summary>
	/// Иницилизирует класс Урона по части тела
	/// </summary>
	private void InitPercentLimbsDamage()
	{
		float GLOBAL_K = 0.3f;
		float[] _params = new float[CharacterLimbPercentDamage.CountCharacterLimb];
		_params[0] = 1f * GLOBAL_K;
		_params[1] = 0.1f * GLOBAL_K;
		_params[2] = 0.7f * GLOBAL_K;
		_params[3] = 0.1f * GLOBAL_K;
		_params[4] = 0.5f * GLOBAL_K;
		_params[5] = 1f * GLOBAL_K;
		_params[6] = 1f * GLOBAL_K;
		CharacterLimbPercentDamage percentDamages = new CharacterLimbPercentDamage(_params);
		this.PlayerTarget.PercentDamages = percentDamages;
	}

	/// <summary>
	/// Метод вызывается при старте компонента
	/// </summary>
	private void Start()
	{
		this.bb = new BB();
		this.bb.Set();
		this.LifeControl.SetPlayerHealth(this.PlayerTarget.LifeControl);
		this.MoveControl.Init();
		this.MoveControl.SetTarget(this.PlayerTarget);
		if(this.PlayerTarget.MoveControl != null) this.PlayerTarget.MoveControl.WasFall += this.OnFall;
		if(this.PlayerTarget.VehicleControl != null)
		{
			this.VehicleControl.Init(this.PlayerTarget);
			this.PlayerTarget.VehicleControl.InVehicle += this.OnInCar;
		}
		this.InitPercentLimbsDamage();
		this.BindUserControlAndLogicCharacter();
		this.ControlWeapon.Init(this.PlayerTarget);
		this.ControlCloth.Init(this.PlayerTarget);
		ControlCurrency.Init();
		SetUserControl();

		m_MoneyWhenDestroyUnit = new MoneyWhenDestroyUnit(PlayerTarget, ControlCurrency);
		m_MoneyWhenDestroyUnit.Active(true);

		Player.Active += OnPlayerActive;

		if(AddInStartPack)
		{
			ControlCurrency.Money += 50000;

			if(PlayerTarget.Inventory != null)
			{
				for(int i = 0; i < m_AddStartPackWeapons.Length; i++)
				{
					ControlWeapon.AddWeaponAmmo(m_AddStartPackWeapons[i], 0); 
				}
			}
			KitControl.I.FirstAidKitCount++;
			KitControl.I.ArmorKitCount++;
			KitControl.I.RepairKitCount++;
		}

		UserInterfaceCallback.ClickButtonVeh += OnClickSeatVehicle;

		StartCoroutine(AddWeaponOnStart());
	}

	System.Collections.IEnumerator AddWeaponOnStart()
	{
		yield return new WaitForFixedUpdate();
		ControlWeapon.SetUnlimitedAmmo(WeaponsKinds.G_17, true);
		ControlWeapon.SetSavedCurrentWeapon();
	}

	/// <summary>Срабатывает при входе в тачку</summary>
	private void OnInCar(VehicleInfo _veh)
	{
		this.DisableSniper();
		this.DisableAimMode();
	}

	/// <summary>Срабатывает при падении игрока</summary>
	private void OnFall()
	{
		this.DisableSniper();
	}

	/// <summary>Срабатывает при входе в тачку по нажатию кнопки</summary>
	private void OnClickSeatVehicle()
	{
		this.DisableSniper();
		this.DisableAimMode();
	}

	/// <summary>Отключить снайперку</summary>
	private void DisableSniper()
	{

	}

	/// <summary>Отключить режим прицеливания</summary>
	private void DisableAimMode()
	{
		this.ControlWeapon.IsAim = false;
	}

	/// <summary>Данный метод вызывается при любом изменении состояния играка</summary>
	private void OnPlayerActive(bool state)
	{
		if(state)
		{
			this.SetUserControl();
		}
		else
		{
			DeactiveMoveControl();
		}
	}

	/// <summary>
	/// Отключение контроля игрока(например уже при смерти игрок не должен двигаться)
	/// </summary>
	public void DeactiveMoveControl()
	{
		this.PlayerTarget.AI.Active(false);
		this.MoveControl.Active = false;
	}

	/// <summary>
	/// Включение пользовательского контроля
	/// </summary>
	public void SetUserControl()
	{
		this.MoveControl.SetUserControl();
	}

	/// <summary>
	/// Включение контроля AI
	/// </summary>
	public void SetAIControl()
	{
		this.MoveControl.SetAIControl();
	}

	private void OnEnable()
	{
		this.LifeControl.Active(true);
		this.deathPlayer.Active(true);
	}

	private void OnDisable()
	{
		this.LifeControl.Active(false);
		this.deathPlayer.Active(false);
		this.m_MoneyWhenDestroyUnit.Active(false);
	}

	private void LateUpdate()
	{
		float deltaTime = TimeManager.TimeDeltaTime;

		MonoSingleton<CameraStateManager>.I.ManualUpdate(deltaTime);
		this.MoveControl.ManualControl(JoysticksManager.CharacterMoveJoystick.MotionDir, CameraUtillity.GetMainCamera().transform.rotation);
		this.ControlWeapon.ManualUpdate(deltaTime);
	}

	/// <summary>
	/// Определяет состояние смерти персонажа
	/// </summary>
	public class MediatorDeath
	{
		private bool isActive = false;

		/// <summary>Включение/отключение класса</summary>
		public void Active(bool state)
		{
			if(this.isActive == state) return;
			this.isActive = state;
			this.FailMission(state);
		}

		private void Death()
		{
		}

		private void FailMission(bool state)
		{
		}
	}

	/// <summary>
	/// Класс управления валютой
	/// </summary>
	public class CurrencyControl
	{
		public event Action<int, int> ChangeMoney;

		/// <summary>
		/// Количество денег у игрока
		/// </summary>
		public int Money
		{
			set
			{
				int from = StaticData.PD.Money;
				StaticData.PD.Money = value;
				value = StaticData.PD.Money;
				if(ChangeMoney != null)
				{
					ChangeMoney(from, value);
				}
			}
			get
			{
				return StaticData.PD.Money;
			}
		}

		public event Action<int, int> ChangeGems;

		/// <summary>
		/// Количество гемов у игрока
		/// </summary>
		public int Gems
		{
			set
			{
				int from = StaticData.PD.Gems;
				StaticData.PD.Gems = value;
				value = StaticData.PD.Gems;
				if(ChangeGems != null)
				{
					ChangeGems(from, value);
				}
			}
			get
			{
				return StaticData.PD.Gems;
			}
		}

		/// <summary>
		/// Инициализация класса
		/// </summary>
		public void Init()
		{
			this.Money = StaticData.PD.Money;
			this.Gems = StaticData.PD.Gems;
		}
	}

	/// <summary>
	/// Класс управления обмундированием
	/// </summary>
	public class ClothControl
	{
		CharacterInfo character;

		/// <summary>
		/// Установить/снять заданную одежду
		/// </summary>
		/// <param name="kind">Тип одежды</param>
		/// <param name="state">Надеть или снять: true - надеть, false - снять</param>
		public void SetInSlot(ClothKinds kind, bool state)
		{
			this.character.Inventory.Clothes.Dress(kind, state);
		}

		/// <summary>
		/// Добавить к списку и установить заданную одежду
		/// </summary>
		/// <param name="kind">Тип одежды</param>
		public void AddClothesAndSetInSlot(ClothKinds kind)
		{
			this.character.Inventory.Clothes.AddAndDress(kind);
		}

		public bool GetClothStatus(ClothKinds kind)
		{
			return this.character.Inventory.Clothes.GetClothStatus(kind);
		}

		public bool GetClothDressStatus(ClothKinds kind)
		{
			return this.character.Inventory.Clothes.GetClothDressStatus(kind);
		}

		private void CheckSlots()
		{
			// Словари по ключу (вид одежды, слот); копии - обработчики пишут в них же
			foreach(var pair in new System.Collections.Generic.Dictionary<int, int>(StaticData.PD.Clothes))
			{
				int value = pair.Value;
				if(value == 1)
				{
					this.character.Inventory.Clothes.AddClothes((ClothKinds)pair.Key);
				}
			}

			foreach(var pair in new System.Collections.Generic.Dictionary<int, int>(StaticData.PD.ClothesOnHero))
			{
				int value = pair.Value;
				if(value > -1)
				{
					this.character.Inventory.Clothes.Dress((ClothKinds)value, true);
				}
			}
		}

		/// <summary>
		/// Инициализация класса
		/// </summary>
		/// <param name="chara"></param>
		public void Init(CharacterInfo chara)
		{
			if(chara == this.character) return;
			if(this.character != null)
			{
				this.character.Inventory.Clothes.Change -= this.OnChange;
				this.character.Inventory.Clothes.AddCloth -= this.OnAddCloth;
			}

			this.character = chara;
			if(this.character != null && this.character.Inventory != null && this.character.Inventory.Clothes != null)
			{
				this.character.Inventory.Clothes.Change += this.OnChange;
				this.character.Inventory.Clothes.AddCloth += this.OnAddCloth;
				this.CheckSlots();
			}
		}

		/// <summary>
		/// Обработчик эвента на добавление одежды в список доступной
		/// </summary>
		/// <param name="kind">Тип одежды</param>
		/// <param name="state">Состояние одежды</param>
		private void OnAddCloth(ClothKinds kind, bool state)
		{
			int tempKind = (int)kind;
			if(StaticData.PD.Clothes.ContainsKey(tempKind))
			{
				StaticData.PD.Clothes[tempKind] = state ? 1 : 0;
			}
			else
			{
				StaticData.PD.Clothes.Add(tempKind, state ? 1 : 0);
			}
		}

		/// <summary>
		/// Обработчик эвента на обновление состояние одежды
		/// </summary>
		/// <param name="cloth">Вид одежды</param>
		/// <param name="state">Состояние одежды</param>
		private void OnChange(ClothInfo cloth, bool state)
		{
			StaticData.PD.ClothesOnHero[(int)cloth.SlotType] = state ? (int)cloth.ID : -1;
		}
	}

	private class MoneyWhenDestroyUnit
	{
		private IOwner m_Owner;
		private PlayerController.CurrencyControl m_Currency;

		public MoneyWhenDestroyUnit(IOwner owner, PlayerController.CurrencyControl currency)
		{
			this.m_Owner = owner;
			this.m_Currency = currency;
		}

		public void Active(bool state)
		{
			UnitStaticEvents.Death -= OnDeathUnit;

			if(state)
			{
				UnitStaticEvents.Death += OnDeathUnit;
			}
		}

		private void OnDeathUnit(object sender, DeathArgs args)
		{
			if(args.Damage.Owner != m_Owner) return;

			MonoBehaviour mono = sender as MonoBehaviour;
			if(mono == null) return;

			var details = mono.GetComponent<VehicleDetails>();
			if(details == null) return;

			int value = details.RandomDropMoney;
			if(value <= 0) return;
			m_Currency.Money += value;

			Transform t = details.transform;

			ManagerTakenFlyView.ParamsTakenFlyView temp = new ManagerTakenFlyView.ParamsTakenFlyView();

			temp.Position = t.position;
			temp.Text = value.ToString();
			temp.Positiv = value >= 0;
			temp.Sprite = MonoSingleton<SpriteData>.I.MoneyPickup;

			ManagerTakenFlyView.Static_Add(temp);
		}
	}
}
