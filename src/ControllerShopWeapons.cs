/*
 * Weapon shop controller that drives a second weapon shop UI and a dedicated camera in addition to
 * the shared shop UI. Each ActiveByID subscribes OnActiveUI to that UI before giving it the store.
 * OnActiveUI switches the camera with the UI's state and unsubscribes when the UI turns off, so
 * each opening pairs with one subscription. OnDestroy removes any subscription still attached.
 */
using House;
using UnityEngine;

/// <summary>
/// Shop controller for weapons only
/// </summary>
public sealed class ControllerShopWeapons : ControllerShop<ShopWeaponCategory, ShopWeapon>
{
    [SerializeField] UIWeaponShop m_AnotherUI;
    ICameraManageable m_Camera;

    #region ControllerShop
    protected override void Init()
    {
        Type = ShopType.WEAPONS;
        WelcomeMessage = StaticData.RUL ? "ВЫ ХОТИТЕ ЗАЙТИ В ОРУЖЕЙНУЮ?" : "DO YOU WANT TO ENTER WEAPON SHOP?";
        statusMessage = new string[]
        {
                StaticData.RUL ? "Недоступно" : "Unavailable",
                string.Empty,
                StaticData.RUL ? "Лимит" : "Limit",
                string.Empty
        };

        ControllerEnterToBuilding.I.RegistryController(ObjectType.WEAPON_SHOP, this);
        // The camera is fetched once here. When it is null, OnActiveUI skips camera switching.
        m_Camera = CameraUtillity.GetManageWeaponShopCamera();
    }
    #endregion

    /// <summary>
    /// Return description of weapon by type
    /// </summary>
    public ShopWeapon SelectModelWeaponByType(WeaponsSubTypes subType, WeaponsKinds type)
    {
        return SelectItem((int)subType, (int)type, 0);
    }

    public override void ActiveByID(int ID)
    {
        if (m_AnotherUI != null)
        {
            m_AnotherUI.OnActive += OnActiveUI;
            m_AnotherUI.SetStore(this, this);
        }

        base.ActiveByID(ID);
    }

    /// <summary>
    /// state true turns the camera on. state false turns it off and detaches this handler.
    /// </summary>
    void OnActiveUI(int id, bool state)
    {
        if (!state)
            m_AnotherUI.OnActive -= OnActiveUI;
        if (m_Camera != null)
        {
            if (state)
                m_Camera.TurnOn();
            else
                m_Camera.TurnOff();
        }
    }

    void OnDestroy()
    {
        if (m_AnotherUI)
        {
            m_AnotherUI.OnActive -= OnActiveUI;
        }
    }
}
