/// <summary>
/// Режим FreeLookCam: HANDLE - поворот от ввода игрока, AUTO_CAR - камера сама встаёт за машиной
/// </summary>
public enum CameraState
{
    HANDLE,
    AUTO_CAR
}
