/*
 * Who may enter a trigger zone: none, player, player vehicle, either, or unique.
 */
using UnityEngine;

public enum TypeEnterTriggerZone
{
    None,
    Player,
    PlayerVehicle,
    PlayerOrPlayerVehicle,
    Unique
}
