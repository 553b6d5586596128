/*
 * Connects one character's entering and leaving of vehicles to the game's input, UI and vehicle
 * controllers. Init hooks the vehicle button and the move joystick, and SetCharacter subscribes to
 * the character's VehicleControl and registers OnInVehicle/OnOutVehicle with the mediator.
 * Entering stores veh, chooses the air or ground setup by VehicleHelper.IsFly, tags the vehicle,
 * swaps the look touch area and raises InVeh then ActivityVehicle(true); leaving undoes this in
 * the same order. A button-started seating can be cancelled by a new joystick touch until
 * BrakeSeat arrives.
 */
using System;
using UnityEngine;
using Air;

[Serializable]
public class VehicleUserMover
{
	/// <summary>
	/// The in/out vehicle callbacks this mediator delivers are what actually set and clear veh; it
	/// is rebound on every SetCharacter call.
	/// </summary>
	public readonly CharacterVehicleEventsMediator PlayerVehicleEvents = new CharacterVehicleEventsMediator(100);

	// Player controlled flag
	bool isPlayerControlled;

	[SerializeField]
	UIGamePanel m_GamePanel;

	VehicleInfo veh;
	CharacterInfo character;

	/// <summary>
	/// True from a successful button-driven seat request until BrakeSeat; while true, a new touch
	/// on the move joystick cancels the seating.
	/// </summary>
	bool m_JoyEventActive;

	/// <summary>
	/// Holds the aircraft being flown; it is set on entering an air vehicle and cleared on leaving
	/// it.
	/// </summary>
	AircraftBase m_AirBase;
	[SerializeField]
	bool m_FreeGasInput;
	[SerializeField]
	AirControlType m_ControlType;

	float timerForAd = 0;
	int rand = -1;

	// В транспорт сел
	public event Action<VehicleInfo> InVeh;

	// Активность транспорта
	public event Action<VehicleInfo, bool> ActivityVehicle;

	// Транспорт вышел
	public event Action<VehicleInfo> OutVeh;

	// Транспорт сменился
	public event Action<VehicleInfo> SetVeh;

	// Осветить иконку транспорта в UI
	public event Action<bool> SetVehIcon;

	/// <summary>
	/// Ссылается на внешние объекты.
	/// базовый инит
	/// </summary>
	public void Init(CharacterInfo newChar)
	{
		// m_GamePanel must be assigned before ChangeTouchArea below, because every touch-area
		// switch reads one of its panels.
		m_GamePanel = UIGamePanel.I;
		UserInterfaceCallback.ClickButtonVeh += OnClickButtonCar;
		SetCharacter(newChar);
		ChangeTouchArea(m_GamePanel.CharacterPanel.TouchArea);
		MobileJoystick joy = JoysticksManager.CharacterMoveJoystick;
		// With no move joystick there is no touch handler, so a started seating cannot be
		// cancelled by touch.
		if (joy != null)
		{
			joy.TouchEvent += OnJoystickEvent;
		}
	}
	public bool IsCanRepair 
	{
		// True only with a current vehicle that is still alive and whose health is below its
		// maximum.
		get{return !(veh == null) && veh.LifeControl.Lived && !veh.LifeControl.HealthPoints.IsMax;}
	}
	public void RepairVehicle() 
	{
		if (veh != null) 
		{
			// With no current vehicle this does nothing.
			veh.LifeControl.SetDefault ();
		}
	}
	private void ChangeTouchArea(TouchArea area)
	{
		JoysticksManager.LookJoystick.ChangeTouchArea(area);
	}

	// Возможность посадки в технику
	public void VehicleIconSetActive(bool state)
	{
		SetVehIcon(state);
	}

	public void DetectVehicle(bool state)
	{
		if (state)
		{
			character.VehicleControl.BeginDetectVehicle();
		}
		else
		{
			character.VehicleControl.DisableDetect();
		}
	}

	// Сесть в транспорт
	public void ForceSeatInVehicle(VehicleInfo newVeh, bool outLastVehicle = false)
	{
		if (newVeh == null)
		{
			return;
		}
		if(outLastVehicle)
		{
			// Leaves the current vehicle first. NoMatter accepts any seat, whereas SeatInVehicle
			// below asks for the driver seat.
			character.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Standart, true);
		}
		character.VehicleControl.ForceSeatInVehicle(newVeh, TypeOfPassengers.NoMatter);
	}
	public void SeatInVehicle(VehicleInfo newVeh)
	{
		if (newVeh == null)
		{
			return;
		}
		character.VehicleControl.SeatInVehicle(newVeh, TypeOfPassengers.Driver);
	}

	// Выйти из транспорта
	public void GetOutOfVehicle()
	{
		character.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Standart, false);
	}
	public void GetOutOfVehicleWithBlockOffer()
	{
		// Remembers the prior block state so that only a block set here is lifted afterwards; a
		// block set elsewhere stays in place.
		bool wasBlocked = ControllerOfferEvents.IsBlock;
		if (!wasBlocked)
		{
			ControllerOfferEvents.Static_SetBlock(true, true);
		}
		character.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Standart, false);
		if (!wasBlocked)
		{
			ControllerOfferEvents.Static_SetBlock(false, true);
		}
	}
	public void ForceGetOutOfVehicle(bool force = false)
	{
		character.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Force, force);
	}

	// Установить юзера
	public void SetCharacter(CharacterInfo newChar)
	{
		if (newChar == null)
		{
			return;
		}
		// Unhooks the previous character so its vehicle events stop reaching this mover and its
		// detection stops.
		if (character != null)
		{
			character.VehicleControl.DisableDetect();
			character.VehicleControl.SetVehicle -= OnSetVehicle;
			character.VehicleControl.BrakeSeat -= OnBrakeSeat;
		}
		character = newChar;
		character.VehicleControl.SetVehicle += OnSetVehicle;
		character.VehicleControl.BrakeSeat += OnBrakeSeat;
		character.VehicleControl.BeginDetectVehicle();

		Player player = newChar.GetComponent<Player>();
		if (player)
		{
			player.InitEvents();
		}
		// Points the mediator at the new character and re-registers this mover's unlock state and
		// in/out callbacks.
		PlayerVehicleEvents.SetCharacter(newChar);
		PlayerVehicleEvents.AddOrSet(this, PlayerVehicleEvents.UNLOCK);
		PlayerVehicleEvents.SetInVehicle(this, OnInVehicle);
		PlayerVehicleEvents.SetOutVehicle(this, OnOutVehicle);
	}

	public bool IsPlayerControlled()
	{
		return isPlayerControlled;
	}

	// Получить транспорт
	public VehicleInfo GetVehicle()
	{
		return veh;
	}

	public bool IsPlayerVehicle(VehicleInfo targVeh)
	{
		if (targVeh == null)
		{
			return false;
		}
		return targVeh == veh;
	}
	public bool IsPlayerVehicle(GameObject targVeh)
	{
		if (targVeh == null)
		{
			return false;
		}
		VehicleInfo info = targVeh.GetComponent<VehicleInfo>();
		// When the object itself has no VehicleInfo, the check falls back to the owner of its
		// collider's attached rigidbody, then to that owner's parents. It returns false if none is
		// found.
		if (info == null)
		{
			Collider col = targVeh.GetComponent<Collider>();
			GameObject obj = null;
			if (col != null)
			{
				Rigidbody rb = col.attachedRigidbody;
				obj = (rb == null) ? targVeh : rb.gameObject;
			}
			else
			{
				obj = targVeh;
			}
			info = obj.GetComponent<VehicleInfo>();
			if (info == null)
			{
				info = obj.GetComponentInParent<VehicleInfo>();
			}
			
		}
		return IsPlayerVehicle(info);
	}
	void OnBrakeSeat()
	{
		// Ignored unless seating was started by the button; otherwise it clears the flag, turns
		// the character AI off and resumes vehicle detection.
		if (!m_JoyEventActive)
		{
			return;
		}
		m_JoyEventActive = false;
		character.AI.Active(false);
		character.VehicleControl.BeginDetectVehicle();
	}
	void OnJoystickEvent(TouchPad.Args args)
	{
		if (!m_JoyEventActive)
		{
			return;
		}

		// Only the start of a touch cancels; moving or holding the joystick does not.
		if (args.IsStart)
		{
			character.VehicleControl.StopSeatInVehicle();
		}
	}
	void OnSeatInVehicle()
	{
		m_JoyEventActive = true;
	}
	void SetCarAsEmpty()
	{
		// Reads veh, so it must run before OnOutVehicle clears it. It hands the car back to AI
		// control with reset input.
		GroundVehicle ground = veh.GetComponent<GroundVehicle>();
		if (ground.LinkToController != null)
		{
			ground.LinkToController.ResetInput();
			ground.LinkToController.SetAIController(true);
			ground.LinkToController.Reset1(false, false);
		}
	}
	void SetDriverPlayer(GroundVehicle groundVeh)
	{
		if (groundVeh != null && groundVeh.LinkToController != null)
		{
			groundVeh.LinkToController.Reset1(true, false);
			groundVeh.LinkToController.SetAIController(false);
		}
	}
	void OnSetVehicle(VehicleInfo newVeh)
	{
		if (SetVeh != null)
		{
			SetVeh(newVeh);
		}
	}
	void OnInGroundVehicle(VehicleInfo newVeh)
	{
		// Reads veh, which OnInVehicle assigns just before calling this.
		GroundVehicle ground = veh.GetComponent<GroundVehicle>();
		if (ground)
		{
			if (ground.Navigation)
			{
				// Releases navigation reservations and stops the traffic AI so only the player's
				// input drives the car.
				ground.Navigation.UnreserveAll(true);
				ground.Navigation.enabled = false;
			}
			if (ground.AI)
			{
				ground.AI.Mode = TSTrafficAI.AIMode.None;
				ground.AI.enabled = false;
			}
		}
		SetDriverPlayer(newVeh as GroundVehicle);

		
		Vector3 offset = newVeh.Details.SizeVeh;
		if(VehicleHelper.IsMoto(newVeh))
		{
			offset.y+=1f;
			offset.z = -2f;
		}
		
	}
	void OnInAirVehicle(VehicleInfo newVeh)
	{
		// The UI controller gets the gas mode, then is bound to the aircraft, shown, and given the
		// aircraft's own control type.
		m_AirBase = newVeh.GetComponent<AircraftBase>();
		AircraftControlUIController.I.SetFreeGasInput(m_FreeGasInput);
		AircraftControlUIController.I.Bind(m_AirBase);
		AircraftControlUIController.I.SetActiveUI(true);
		AircraftControlUIController.I.SetAirControlType(m_AirBase.ControlType);
		m_AirBase.enabled = true;
	}
	void OnInVehicle(VehicleInfo newVeh)
	{
		// Must be assigned before the branch, because the ground setup reads veh.
		veh = newVeh;
		if (VehicleHelper.IsFly(newVeh))
		{
			OnInAirVehicle(newVeh);
		}
		else
		{
			OnInGroundVehicle(newVeh);
		}

		// This tag is replaced by "Wreck" when the character leaves.
		veh.GO.tag = "Player";
		isPlayerControlled = true;

		ChangeTouchArea(m_GamePanel.VehiclePanel.TouchArea);

		// Listeners get InVeh before ActivityVehicle(true); leaving mirrors this with OutVeh
		// before ActivityVehicle(false).
		if (InVeh != null)
		{
			InVeh(veh);
		}
		if (ActivityVehicle != null)
		{
			ActivityVehicle(veh, true);
		}
	}
	private void OnActiveCarAdShow(VehicleInfo veh, bool state) 
	{
		float timeNow = Time.time;
		if (state)
		{
			if (timeNow >= timerForAd + 180f)
			{
				rand = UnityEngine.Random.Range(0, 2);
				if (rand == 0)
				{
					timerForAd = timeNow;
					rand = -1;
					AdGenerator.Static_ShowAnyAD(true);
				}
			}
		}
		else
		{
			if (rand == 1)
			{
				timerForAd = timeNow;
				rand = -1;
				AdGenerator.Static_ShowAnyAD(true);
			}
		}
	}
	void OnOutGroundVehicle(VehicleInfo newVeh)
	{
		GroundVehicle ground = newVeh.GetComponent<GroundVehicle>();
		// veh still refers to this vehicle here, because it is cleared only after this teardown
		// returns.
		SetCarAsEmpty();
		if (ground)
		{
			if (ground.AI)
			{
				ground.AI.enabled = false;
			}
			if (ground.Navigation)
			{
				ground.Navigation.enabled = false;
			}
		}
	}
	void OnOutAirVehicle(VehicleInfo newVeh)
	{
		AircraftControlUIController.I.UnBind();
		AircraftControlUIController.I.SetActiveUI(false);
		AircraftBase air = newVeh.GetComponent<AircraftBase>();
		air.enabled = false;
		m_AirBase = null;
	}
	// Вышел из транспорта
	void OnOutVehicle(VehicleInfo newVeh)
	{
		if (VehicleHelper.IsFly(newVeh))
		{
			OnOutAirVehicle(newVeh);
		}
		else
		{
			OnOutGroundVehicle(newVeh);
		}

		// Cleared only after the air or ground teardown, which may read veh.
		veh = null;
		newVeh.GO.tag = "Wreck";
		// Stops the abandoned vehicle's motion.
		newVeh.RB.velocity = TransUtil.V3Zero;
		isPlayerControlled = false;
		character.VehicleControl.BeginDetectVehicle();
		// Вернуть джостик
		ChangeTouchArea(m_GamePanel.CharacterPanel.TouchArea);
		
		if (OutVeh != null)
		{
			OutVeh(newVeh);
		}
		if (ActivityVehicle != null)
		{
			ActivityVehicle(newVeh, false);
		}
	}

	// ВЫЗЫВАЕТ ВВОД-------------------------------
	void OnClickButtonCar()
	{
		// The same button both enters and leaves a vehicle, depending on whether the character is
		// already inside one.
		if (character.VehicleControl.CharInVehicle)
		{
			character.VehicleControl.GetOutOfVehicle(MotoVisualRemove.Standart, false);
		}
		else
		{
			// No seating starts while the move joystick is being touched.
			if (JoysticksManager.CharacterMoveJoystick.IsTouch)
			{
				return;
			}

			// Passing null leaves the choice of vehicle to VehicleControl; on success, seating
			// becomes cancellable by touch.
			if (character.VehicleControl.SeatInVehicle(null, TypeOfPassengers.NoMatter))
			{
				OnSeatInVehicle();
			}
		}
	}
	// Техника
	public bool CharacterInVehicle() 
	{
		// Turns true only after the mediator's in-vehicle callback, not when a seat request merely
		// succeeds.
		return veh != null;
	}

	public bool CharacterInCar(CarsKinds kind) 
	{
		return VehicleHelper.IsCar(veh, kind);
	}

	public bool CharacterInMoto(MotoKinds kind) 
	{
		return VehicleHelper.IsMoto(veh, kind);
	}

}
