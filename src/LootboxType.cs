/*
 * Lootbox tiers, with None as the last value.
 */
using UnityEngine;

public enum LootboxType
{
    Beggar,
    MidClass,
    Rich,
    None
}
