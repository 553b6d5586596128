using System;

/// <summary>
/// События посадки и высадки персонажа из транспорта.
/// </summary>
public interface CharacterVehicleEvents
{
    event Action BrakeSeat;
    event Action EndSeat;
    event Action<VehicleInfo> BeforeInVehicle;
    event Action<VehicleInfo> SetVehicle;
    event Action<VehicleInfo> InVehicle;
    event Action<VehicleInfo> OutVehicle;
}
