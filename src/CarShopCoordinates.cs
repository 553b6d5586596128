using UnityEngine;

/// <summary>
/// Автосалон: вход в магазин и точка, где появляются купленные машины
/// </summary>
[System.Serializable]
public struct CarShopCoordinates
{
    public MapInteractiveObject EnterToShop;
    public Transform CarGeneratePoint;
}
