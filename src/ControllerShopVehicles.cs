/*
 * Vehicle shop controller that also completes a purchase by spawning the vehicle in a store zone
 * and seating the player in it. Awake sets the static I, which vehicle models use to reach this
 * controller.
 */
using UnityEngine;

/// <summary>
/// Shop controller for all vehicles
/// </summary>
public sealed class ControllerShopVehicles : ControllerShop<ShopVehicleCategory, ShopVehicle>
{
    public InteractiveVehicleStore InteractiveCarsStore;

    public static ControllerShopVehicles I;

    private void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Returns false if nothing spawned or the spawned object has no VehicleInfo. An unknown zone
    /// ID yields a new empty object, which fails that check. On success the player is seated and
    /// the shop UI is closed.
    /// </summary>
    public bool Buy(int IDZone, IdentifierClass id)
    {
        GameObject _car = InteractiveCarsStore.CreateVehicleInZone(IDZone, id); 
        if (_car == null)
        {
            return false;
        }

        VehicleInfo car = _car.GetComponent<VehicleInfo>();
        if(car == null)
        {
            return false;
        }

        MonoSingleton<PlayerController>.I.VehicleControl.ForceSeatInVehicle(car, false);
        UI.Active(false);
        return true;
    }

    #region ControllerShop
    protected override void Init()
    {
        Type = ShopType.CARS;
        WelcomeMessage = StaticData.RUL ? "ВЫ ХОТИТЕ ЗАЙТИ В АВТОМАГАЗИН?" : "DO YOU WANT TO ENTER CARS SHOP?";
        
        statusMessage = new string[]
        {
                StaticData.RUL ? "Недоступно" : "Unavailable",
                string.Empty,
                StaticData.RUL ? "Куплено" : "Bought",
                string.Empty
        };

        ControllerEnterToBuilding.I.RegistryController(ObjectType.CARS_SHOP, this);
    }
    #endregion
}
