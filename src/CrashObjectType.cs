/// <summary>
/// Тип объекта столкновения для звука удара (VehicleCrashPlayer); 0 - объект без CrashSoundComponent.
/// </summary>
public enum CrashObjectType
{
    Default
}
