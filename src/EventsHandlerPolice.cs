/*
 * Turns game events into changes of the player's star level, which is read and written through the
 * ControllerMiscPolice held in misc. Assigning Misc calls Active, which first detaches every
 * handler and then attaches the damage, respawn, spray and vehicle-entry handlers that the AddRating
 * flags allow. Damage reports caused by the player are split into hurt or killed cops, police
 * vehicles and civilians, and each case adds a crime rating or raises the stars to 2. Player
 * death, respawn and a vehicle spray reset the stars to zero.
 */
using UnityEngine;

public class EventsHandlerPolice : MonoSingleton<EventsHandlerPolice>
{
	/// <summary>
	/// Every handler reads or writes Stars through this reference, so it must be assigned through
	/// Misc before any subscribed event is raised.
	/// </summary>
	private ControllerMiscPolice misc;

	[SerializeField]
	private AddRating addRating;

	public ControllerMiscPolice Misc
	{
		get
		{
			return misc;
		}
		set
		{
			// The old controller is detached before the swap, and assigning null leaves every
			// handler except the death handler detached.
			if (misc != null)
			{
				Active(state: false);
			}
			misc = value;
			if (value != null)
			{
				Active(state: true);
			}
		}
	}

	protected override void Destroy()
	{
		GlobalEventInGame.PlayerIsDeath -= OnDeathPlayer;
		Active(state: false);
	}

	private void Start()
	{
		GlobalEventInGame.PlayerIsDeath += OnDeathPlayer;
	}

	private void OnDeathPlayer(DeathArgs args)
	{
		ZeroStars();
	}

	public void Active(bool state)
	{
		// Removing a handler that is not attached does nothing in C#, so clearing all of them
		// first stops repeated Active(true) calls from attaching duplicates.
		UnitStaticEvents.GlobalTakenDamage -= OnTakeUnitDamage;
		PayAndSpray.SprayVehicle -= OnSprayVehicle;
		GlobalEventInGame.PlayerRespawn -= OnRespawnPlayer;
		Player.Info.VehicleControl.BeforeInVehicle -= OnSeatVehicle;
		if (!state)
		{
			return;
		}
		if (addRating.Damage)
		{
			UnitStaticEvents.GlobalTakenDamage += OnTakeUnitDamage;
		}
		GlobalEventInGame.PlayerRespawn += OnRespawnPlayer;
		PayAndSpray.SprayVehicle += OnSprayVehicle;
		if (addRating.StealPoliceVehicle)
		{
			Player.Info.VehicleControl.BeforeInVehicle += OnSeatVehicle;
		}
	}

	private void OnSeatVehicle(VehicleInfo veh)
	{
		// Raises the stars to 2 only when they are below 2 and the vehicle is a live police ground
		// vehicle with someone else inside. For example, 1 star becomes 2, while 3 stars stay at
		// 3.
		if (!CheckStarsGreaterOrEqualThan(2) && !veh.IsDestroy() && veh.Details is GroundVehDetails groundVehDetails && (bool)groundVehDetails && groundVehDetails.Police && groundVehDetails.IsAnyPassenger() && !groundVehDetails.PlayerIsPassenger())
		{
			misc.Stars = 2;
		}
	}

	private void OnExitVehicle(VehicleInfo veh)
	{
	}

	private void OnUseBonus(object sender, KitControl.Args args)
	{
	}

	private void ZeroStars()
	{
		misc.Stars = 0;
	}

	private void OnRespawnPlayer()
	{
		ZeroStars();
	}

	private void OnSprayVehicle(object sender, System.EventArgs args)
	{
		ZeroStars();
	}

	private bool CheckTarget(IOwner owner)
	{
		if (owner != null && owner.GameObj.IsPlayer())
		{
			return true;
		}
		return false;
	}

	private bool CheckIsCop(GameObject go)
	{
		if ((bool)go.GetComponent<NPC_HumanAI_Townspeople>() && go.GetComponent<NPC_HumanAI_Townspeople>().IsCop)
		{
			return true;
		}
		return false;
	}

	private bool CheckIsCopVeh(GameObject go)
	{
		if ((bool)go.GetComponent<GroundVehDetails>() && go.GetComponent<GroundVehDetails>().Police)
		{
			return true;
		}
		return false;
	}

	private bool CheckVehPolice(VehicleDetails veh)
	{
		// The implicit Unity bool is false for a null or destroyed vehicle. A vehicle that is not
		// a GroundVehDetails keeps isPolice true, so it counts whenever it has a passenger.
		bool isPolice = veh;
		if (isPolice && veh is GroundVehDetails && (bool)veh)
		{
			isPolice = (veh as GroundVehDetails).Police;
		}
		if (isPolice)
		{
			return veh.IsAnyPassenger();
		}
		return false;
	}

	private bool CheckStarsGreaterOrEqualThan(int stars)
	{
		return misc.Stars >= stars;
	}

	private void OnDamageUnit(GameObject go)
	{
		// Hurting someone only matters below 3 stars. The first hit on a cop or police vehicle
		// jumps straight to 2 stars and returns without adding any rating.
		if (!CheckStarsGreaterOrEqualThan(3))
		{
			EventIncreasePoliceRating eventIncreasePoliceRating = EventIncreasePoliceRating.None;
			if (CheckIsCop(go))
			{
				if (misc.Stars < 2)
				{
					misc.Stars = 2;
					return;
				}
				eventIncreasePoliceRating = EventIncreasePoliceRating.CopFire;
			}
			else if (addRating.DamagePoliceVehicle && CheckVehPolice(go.GetComponent<VehicleDetails>()))
			{
				if (misc.Stars < 2)
				{
					misc.Stars = 2;
					return;
				}
				eventIncreasePoliceRating = EventIncreasePoliceRating.CopFire;
			}
			else
			{
				eventIncreasePoliceRating = ((!CheckStarsGreaterOrEqualThan(3)) ? EventIncreasePoliceRating.CivFire : EventIncreasePoliceRating.None);
			}
			misc.AddCrimeRating((int)eventIncreasePoliceRating);
		}
	}

	private void OnDeathUnit(GameObject go)
	{
		EventIncreasePoliceRating eventIncreasePoliceRating = EventIncreasePoliceRating.None;
		if (CheckIsCop(go))
		{
			eventIncreasePoliceRating = EventIncreasePoliceRating.CopKill;
		}
		else if (CheckVehPolice(go.GetComponent<VehicleDetails>()))
		{
			eventIncreasePoliceRating = EventIncreasePoliceRating.CopKill;
		}
		else
		{
			// Killing a civilian at 4 or more stars uses CivKillHighRating instead of CivKill.
			eventIncreasePoliceRating = ((!CheckStarsGreaterOrEqualThan(4)) ? EventIncreasePoliceRating.CivKill : EventIncreasePoliceRating.CivKillHighRating);
		}
		misc.AddCrimeRating((int)eventIncreasePoliceRating);
	}

	private void OnTakeUnitDamage(object sender, DamageArgs args)
	{
		// Only damage whose owner is the player counts. The sender must also be an ILifeControl,
		// and its Lived value decides between the hurt path and the kill path.
		if (!CheckTarget(args.Owner))
		{
			return;
		}
		MonoBehaviour monoBehaviour = sender as MonoBehaviour;
		GameObject gameObject = monoBehaviour.gameObject;
		ILifeControl lifeControl = sender as ILifeControl;
		if (lifeControl == null)
		{
			return;
		}
		if (lifeControl.Lived)
		{
			OnDamageUnit(gameObject);
		}
		else
		{
			OnDeathUnit(gameObject);
		}
		// A second rating step runs after the hurt or kill step while the stars are still below 3.
		// A cop adds CopFire, while a police vehicle under 2 stars raises the stars to 2.
		if (CheckStarsGreaterOrEqualThan(3) || !CheckTarget(args.Owner))
		{
			return;
		}
		EventIncreasePoliceRating eventIncreasePoliceRating = EventIncreasePoliceRating.None;
		if (CheckIsCop(gameObject))
		{
			eventIncreasePoliceRating = EventIncreasePoliceRating.CopFire;
		}
		else if (addRating.DamagePoliceVehicle)
		{
			if (CheckStarsGreaterOrEqualThan(2))
			{
				return;
			}
			if (CheckVehPolice(gameObject.GetComponent<VehicleDetails>()))
			{
				misc.Stars = 2;
			}
		}
		misc.AddCrimeRating((int)eventIncreasePoliceRating);
	}

	[System.Serializable]
	private class AddRating
	{
		public bool DeathCharacter = true;

		public bool Damage = true;

		public bool CollisionPoliceVehicle = true;

		public bool DamagePoliceVehicle = true;

		[Tooltip("Только для ГГ")]
		public bool StealPoliceVehicle = true;
	}
}
