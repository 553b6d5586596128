/*
 * Camera for viewing a weapon in the shop, identified by ID 3. Active switches both its Camera
 * component (when assigned) and its whole GameObject on or off.
 */
using UnityEngine;

/// <summary>
/// Камера для просмотра оружия в магазине (GunView)
/// </summary>
public class WeaponShopCamera : AbstractCamera
{
    [SerializeField]
    private Camera m_Camera;
    public override Camera Camera
    {
        get
        {
            return m_Camera;
        }
    }

    public override int ID
    {
        get
        {
            return 3;
        }
    }

    public override void Active(bool state)
    {
        if (m_Camera) m_Camera.enabled = state;
        gameObject.SetActive(state);
    }
}
