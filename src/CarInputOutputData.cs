/// <summary>
/// Обмен данными с контроллером транспорта (ILinkToController):
/// вход - газ, руль, тормоз, задняя передача, ремонт; выход - скорость, обороты, может ли управляться.
/// </summary>
public struct CarInputOutputData
{
    // Вход
    public float gasInput;
    public float steerInput;
    public float brakeInput;
    public bool reverseGear;
    public bool repairNow;

    // Выход
    public float speed;
    public float engineRPM;
    public float minEngineRPM;
    public bool canControl;
    /// <summary>
    /// Высота колеса (точка опоры) по Y в мире
    /// </summary>
    public float forPivot;
}
