// ID раздела здания для ControllerEnterToBuilding (в доме: 0 - оружие, 1 - одежда, 2 - транспорт)
public enum InteractiveObjectID
{
    GARAGE = 2
}
