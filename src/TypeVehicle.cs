/// <summary>
/// Танки для лут-бокса: ID - вид машины, TrackPanzer - категория (Keys.OtherID), в которой его ищут.
/// Все танки - единственный танк каталога машин.
/// </summary>
public enum TypeVehicle
{
    TrackPanzer = (int)CategoryVehicle.CAR,
    Track2_nm = (int)CarsKinds.Tank,
    MaximTracked = (int)CarsKinds.Tank,
    Bernard = (int)CarsKinds.Tank,
    LOS_rust = (int)CarsKinds.Tank,
    LOSecond = (int)CarsKinds.Tank,
    _4ISS_m = (int)CarsKinds.Tank,
    KV1_orig_kleinturm_camo = (int)CarsKinds.Tank,
    KV1_75mm = (int)CarsKinds.Tank,
    KV1_orig_kleinturm = (int)CarsKinds.Tank,
    KV1_orig_bigturm = (int)CarsKinds.Tank,
    KV1_76mm = (int)CarsKinds.Tank
}
