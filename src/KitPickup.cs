/*
 * Kit pickup that only the player can collect. On entry it adds Count kits of the chosen type
 * through KitControl and shows the gain as a floating notice.
 */
using UnityEngine;

public class KitPickup : Pickup {
    public KitPickup(TypePickup type, TypeKit addType, TriggerZone trigger, int count) : base(type, trigger) {
        m_Count = count;
        trigger.TypeTriggerZone = TypeEnterTriggerZone.Player;
        // Set after the base constructor has attached the trigger, because building the model
        // parents it under that trigger.
        AddType = (int)addType;
    }

    protected override GameObject GetModel {
        get {
            switch ((TypeKit)m_AddType) {
            case TypeKit.FirstAid:
                return Object.Instantiate(PrefabsData.Get("FirstAidKit"));
            case TypeKit.Armor:
                return Object.Instantiate(PrefabsData.Get("ArmorKit"));
            case TypeKit.Repair:
                return Object.Instantiate(PrefabsData.Get("RepairKit"));
            }
            return null;
        }
    }
    protected override Sprite GetSprite {
        get {
            return MonoSingleton<SpriteData>.I.GetKit((TypeKit)m_AddType);
        }
    }

    protected override void OnAction() {
        // A zero or negative count grants nothing, but Action still removes the pickup.
        if (m_Count <= 0) {
            return;
        }
        KitControl.I.AddKit((TypeKit)m_AddType, m_Count);
        AddFlyInfo(m_Count);
    }
}
