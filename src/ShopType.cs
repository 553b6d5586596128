/*
 * Shop categories, with LAST as the final value.
 */
using UnityEngine;

public enum ShopType
{
    WEAPONS,
    CLOTHES,
    CARS,
    GEMS,
    LAST
}
