/// <summary>
/// Режим посадки персонажа в транспорт (CharacterVehicleControl.Mode); None - по умолчанию.
/// </summary>
public enum GetVehicleMode
{
    None,
    Detect,
    SeatProcess,
    Seat,
    FreeMove,
    StandUpProcess
}
