/// <summary>
/// Группы транспорта для проверок предложений: значение - ID машины в категории CAR.
/// </summary>
public enum VGroupKindVehicle
{
    Tank = (int)CarsKinds.Tank
}
