/// <summary>
/// Пассажир транспорта (для VehicleDetails.PassengerControl)
/// </summary>
public interface IPassenger
{
}
