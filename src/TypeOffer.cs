/*
 * Offer kinds; None is -1, so RemoveCrimeLevel is 0 and each later value counts up by one from
 * there.
 */
using UnityEngine;


public enum TypeOffer
{
    None =- 1,
    RemoveCrimeLevel,
    RepairCar,
    RepairTank,
    FillMoney,
    FillHealth,
    FillArmor,
    FillAmmo,
    FillHpAndAmmo,
    GetTank,
    RepairAnything,
    GetLootbox,
    GetBath,
    GetHelicopter
}
