/*
 * Registers the given enter and exit callbacks with PlayerVehicleEvents under UNDEF when
 * constructed; Active(true) adds or sets this object as UNLOCK and Active(false) removes it.
 * Without a PlayerController instance (Can false) both do nothing.
 */
using System;

public class PlayerVehicleInOutControl
{
	public PlayerVehicleInOutControl(Action<VehicleInfo> In, Action<VehicleInfo> Out)
	{
		if (!MonoSingleton<PlayerController>.Can) { return; }

		var med = MonoSingleton<PlayerController>.I.VehicleControl.PlayerVehicleEvents;
		med.Add(this, med.UNDEF);
		med.SetInVehicle(this, In);
		med.SetOutVehicle(this, Out);
	}

	public void Active(bool state)
	{
		if (!MonoSingleton<PlayerController>.Can) { return; }

		var med = MonoSingleton<PlayerController>.I.VehicleControl.PlayerVehicleEvents;
		if (state)
		{
			med.AddOrSet(this, med.UNLOCK);
		}
		else
		{
			med.Remove(this);
		}
	}
}
