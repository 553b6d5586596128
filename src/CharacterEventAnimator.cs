/// <summary>
/// Тип события анимации (AnimatorStateEvents.Type); VehicleGetOut = 5 вызывает CharacterVehicleControl.
/// </summary>
public enum CharacterEventAnimator
{
    None = 0,
    FallState = 1,
    GetUp = 2,
    Attack = 3,
    Reload = 4,
    VehicleGetOut = 5
}
