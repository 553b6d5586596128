using System;
using UnityEngine;

/// <summary>
/// Класс контроля жизни игрока
/// </summary>
[Serializable]
public class PlayerLifeControl
{
	public event Action<ILifeControl> SwitchTarget;
	public event Action<FloatValue> ChangeHealth;
	public event Action<DamageArgs> OnTakeDamage;

	/// <summary>
	/// Визульное отображение урона по курсору
	/// </summary>
	[SerializeField]
	private GameObject m_VisualDamagePanel;
	[SerializeField]
	private float m_TimeShowVisualDamagePanel = 0.2f;

	/// <summary>
	/// Класс контроля жизней
	/// </summary>
	private LifeControl lifeControl;

	/// <summary>
	/// Состояние контроля жизни
	/// </summary>
	private bool isActive;

	/// <summary>
	/// ID таймера
	/// </summary>
	private int m_IDTimer;

	private Action m_Callback_HideVisualDamagePanel;

	public PlayerLifeControl()
	{
		m_Callback_HideVisualDamagePanel = () => { HideVisualDamagePanel(); };
	}

	/// <summary>
	/// Текущее значение здоровья на значение максимального здоровья
	/// </summary>
	public float HealthRatioValueToMax { get { return lifeControl.HealthPoints.RatioValueMinMax; } }

	/// <summary>
	/// Текущее значение брони на значение максимальной брони
	/// </summary>
	public float ArmorRatioValueToMax { get { return lifeControl.ArmorPoints.RatioValueMinMax; } }

	/// <summary>
	/// Текущее количество здоровья
	/// </summary>
	public float CurrentHealth
	{
		set
		{
			lifeControl.SetHealth(value);
		}
		get
		{
			return lifeControl.HealthPoints.Value;
		}
	}

	/// <summary>
	/// Текущее количество брони
	/// </summary>
	public float CurrentArmor
	{
		set
		{
			lifeControl.SetArmor(value);
		}
		get
		{
			return lifeControl.ArmorPoints.Value;
		}
	}

	/// <summary>
	/// Максимальное количество здоровья
	/// </summary>
	public float MaxHealth
	{
		set
		{
			this.lifeControl.SetHealth(max: value);
		}
		get
		{
			return this.lifeControl.HealthPoints.Max;
		}
	}

	/// <summary>
	/// Максимальное количество брони
	/// </summary>
	public float MaxArmor
	{
		set
		{
			this.lifeControl.SetArmor(max: value);
		}
		get
		{
			return this.lifeControl.ArmorPoints.Max;
		}
	}

	/// <summary>
	/// Сет класса отображения жизни игрока
	/// </summary>
	/// <param name="life">Ссылка на класс</param>
	public void SetPlayerHealth(LifeControl life)
	{
		if(life == null) return;
		this.Active(false);
		this.SetDefault();
		this.lifeControl = life;
		this.Active(true);
		this.Set();
	}

	/// <summary>
	/// Установить значения жизни
	/// </summary>
	private void Set()
	{
		this.MaxHealth = PlayerData.MaxPlayerHealth;
		this.MaxArmor = PlayerData.MaxPlayerArmor;
		this.CurrentHealth = StaticData.PD.CurrentHealth;
		this.CurrentArmor = StaticData.PD.CurrentArmor;
	}

	/// <summary>
	/// Установка событий в классе LifeControl
	/// </summary>
	/// <param name="state">true - подписать, false - отписаться</param>
	private void SetEvents(bool state)
	{
		if(state)
		{
			this.lifeControl.Change += this.OnChangeLife;
			this.lifeControl.BeforeDeath += this.DeathPlayer;
			this.lifeControl.AfterResurrection += this.PlayerRespawn;
			this.lifeControl.PreTakenDamage += this.OnTakenDamage;
		}
		else
		{
			this.lifeControl.Change -= this.OnChangeLife;
			this.lifeControl.BeforeDeath -= this.DeathPlayer;
			this.lifeControl.AfterResurrection -= this.PlayerRespawn;
			this.lifeControl.PreTakenDamage -= this.OnTakenDamage;
		}
	}

	/// <summary>
	/// Показать панел при уроне по игроку
	/// </summary>
	private void ShowVisualDamagePanel()
	{
		if(m_IDTimer == -1)
		{
			m_VisualDamagePanel.SetActive(true);
			m_IDTimer = TimerController.StaticAddTimer(m_TimeShowVisualDamagePanel, m_Callback_HideVisualDamagePanel);
		}
	}

	/// <summary>
	/// Пребразовать в обычный вид панель
	/// </summary>
	private void HideVisualDamagePanel(bool force = false)
	{
		if(force)
		{
			TimerController.StaticStopTimer(ref m_IDTimer);
		}
		else
		{
			m_IDTimer = -1;
		}
		m_VisualDamagePanel.SetActive(false);
	}

	/// <summary>
	/// Обработчик эвента который вызывается при входе в метод BeforeTakenDamage
	/// </summary>
	/// <param name="sender">Отправляющий эвент</param>
	/// <param name="args">Аргументы урона</param>
	private void OnTakenDamage(MonoBehaviour sender, DamageArgs args)
	{
		ShowVisualDamagePanel();

		var call = OnTakeDamage;
		if(call != null) call(args);
	}

	/// <summary>
	/// Установить изначальные значения
	/// </summary>
	private void SetDefault()
	{
		HideVisualDamagePanel(true);
	}

	#region Methods

	/// <summary>
	/// Включение и отключение компонента PlayerLifeControl ,включение или отключение эвентов
	/// </summary>
	public void Active(bool state)
	{
		if(state == this.isActive) return;
		if(this.lifeControl != null)
		{
			this.isActive = state;
			this.SetEvents(state);
		}
		else
		{
			this.isActive = false;
		}
	}

	/// <summary>
	/// Обработчик эвента на смерть игрока
	/// </summary>
	private void DeathPlayer(object sender, DeathArgs args)
	{
		HideVisualDamagePanel(true);
		GlobalEventInGame.PlayerIsDeath(args);
	}

	/// <summary>
	/// Обработчик эвента при возрождении игрока
	/// </summary>
	private void PlayerRespawn(object sender, ResurrectionArgs args)
	{
		GlobalEventInGame.PlayerRespawn();
		GlobalEventInGame.PlayerAfterRespawn();
	}

	/// <summary>
	/// Обработчик эвента на изменение жизни игрока
	/// </summary>
	private void OnChangeLife(MonoBehaviour sender, LifeArgs args)
	{
		if(args.ChangeHealth) this.OnChangeHealth(args.Health);
		if(args.ChangeArmor) this.OnChangeArmor(args.Armor);
	}

	/// <summary>
	/// Обработчик score эвента на изменение жизни игрока
	/// </summary>
	/// <param name="info">Аргументы с описанием</param>
	private void OnChangeHealth(FloatValue info)
	{
		StaticData.PD.CurrentHealth = info.Value;

		var call = ChangeHealth;
		if(call != null) call(info);
	}

	public event Action<FloatValue> ChangeArmor;

	/// <summary>
	/// Обработчик score эвента на изменение брони игрока
	/// </summary>
	/// <param name="info">Аргументы с описанием</param>
	private void OnChangeArmor(FloatValue info)
	{
		StaticData.PD.CurrentArmor = info.Value;

		var call = ChangeArmor;
		if(call != null) call(info);
	}

	#endregion
}
