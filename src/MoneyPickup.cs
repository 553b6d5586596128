/*
 * Pickup that adds its count to the player's money. Its trigger accepts the player or the player's
 * vehicle, and the constructor creates the model right away. Nothing is given when the count is
 * not positive or no PlayerController exists.
 */
using UnityEngine;

public class MoneyPickup : Pickup
{
    public MoneyPickup(TypePickup type, TriggerZone trigger, int count) : base(type, trigger)
    {
        m_Count = count;
        trigger.TypeTriggerZone = TypeEnterTriggerZone.PlayerOrPlayerVehicle;
        AddModel();
    }

    protected override GameObject GetModel => Object.Instantiate(PrefabsData.Get("Money"));
    protected override Sprite GetSprite => MonoSingleton<SpriteData>.I.MoneyPickup;

    protected override void OnAction()
    {
        if (m_Count <= 0)
            return;

        if (!MonoSingleton<PlayerController>.Can)
            return;

        MonoSingleton<PlayerController>.I.ControlCurrency.Money += m_Count;
        AddFlyInfo(m_Count);
    }
}
