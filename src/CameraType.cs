/*
 * Kinds of cameras that CameraSwitcher looks up: a value cast to int is the ID its AbstractCamera
 * returns (MainCameraWrapper 1, CutSceneCamera 2, WeaponShopCamera 3).
 */
public enum CameraType
{
    Main = 1,
    CutScene = 2,
    WeaponShop = 3
}
