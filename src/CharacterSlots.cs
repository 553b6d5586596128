/*
 * The character's equipment slots, one for each WearType value listed in Init, all created during
 * construction. The class is its own slot pool: Get makes a new CharacterSlot for the key, and
 * Return has nothing to release.
 */
using UnityEngine;

public class CharacterSlots : ObjectSlots<GameObject, CharacterSlot>,
                                  IPoolByIntIDSimpleReturn<CharacterSlot>
{
    public CharacterSlots() : base(null, 10)
    {
        ObjectModule = this;
        // Slots exist from construction on, so later lookups by WearType find them.
        Init();
    }

    protected override bool CheckID(int id, CharacterSlot obj)
    {
        return obj.ID == id;
    }

    private void Init()
    {
        AddObject((int)WearType.Skin);
        AddObject((int)WearType.Rent);
        AddObject((int)WearType.PremiumAnGift);
        AddObject((int)WearType.StarterPack);
        AddObject((int)WearType.Weapon);
    }

    public bool Return(CharacterSlot elem)
    {
        return true;
    }

    public CharacterSlot Get(int key)
    {
        return new CharacterSlot(key);
    }

    public bool TryGet(int key, out CharacterSlot elem)
    {
        elem = Get(key);
        return elem != null;
    }
}
