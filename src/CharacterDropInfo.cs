/*
 * Describes one kind of loot a character drops, and spawns it. Set moves a position by a random
 * offset of up to 2 units on the ground plane, rolls an amount, creates a money or weapon pickup
 * through PickupObjectManager, and puts it at terrain height. The struct is Serializable, so drop
 * lists can be stored with serialized data.
 */
using System;
using UnityEngine;

[Serializable]
public struct CharacterDropInfo
{
    /// <summary>
    /// Number of CharacterDropType values, read once through Enum.GetValues.
    /// </summary>
    public static readonly int CountCharacterDropType = Enum.GetValues(typeof(CharacterDropType)).Length;

    public CharacterDropType TypeDrop;
    public int TypeObject;
    public int Count;
    public int Range;

    public CharacterDropInfo(int drop, int count, int range, int type = -1) : this((CharacterDropType)drop, count, range, type) {}

    public CharacterDropInfo(CharacterDropType drop, int count, int range, int type = -1)
    {
        TypeDrop = drop;
        // Negative count and range are clamped to 0.
        Count = count < 0 ? 0 : count;
        Range = range < 0 ? 0 : range;
        TypeObject = type;
    }

    public int GetRandom()
    {
        // Integer Random.Range excludes its maximum, so Count 5 with Range 3 yields 5, 6 or 7, and
        // Range 0 always yields Count.
        return Count + UnityEngine.Random.Range(0, Range);
    }

    /// <summary>
    /// pos is passed by ref, so each call shifts the caller's variable, and the offsets add up over
    /// calls that share it.
    /// </summary>
    public void Set(ref Vector3 pos)
    {
        Vector2 rnd = UnityEngine.Random.insideUnitCircle;
        float rad = 2f;
        pos.x += rnd.x * rad;
        pos.z += rnd.y * rad;

        switch(TypeDrop)
        {
            case CharacterDropType.Money:
                DropMoney(GetRandom(), pos);
            break;

            case CharacterDropType.Weapon:
                // A weapon drop with a negative TypeObject spawns nothing, but the position offset
                // has already been applied.
                if(TypeObject < 0) return;
                DropWeapon((WeaponsKinds)TypeObject, GetRandom(), pos);
            break;
        }
    }

    private void SetOnPlace(GameObject go, Vector3 pos)
    {
        // Only the height comes from the terrain raycast; x and z keep the offset values.
        pos.y = ControllerTerrain.GetHeightByRaycast(pos);
        go.transform.position = pos;
    }

    private void DropWeapon(WeaponsKinds type, int ammoCages, Vector3 pos, float lifeTime = 30f)
    {
        GameObject obj = PickupObjectManager.CreateWeaponPickup(type, ammoCages, false, lifeTime);
        SetOnPlace(obj, pos);
    }

    private void DropMoney(int count, Vector3 pos, float lifeTime = 30f)
    {
        GameObject obj = PickupObjectManager.CreateMoneyPickup(count, lifeTime);
        SetOnPlace(obj, pos);
    }
}
