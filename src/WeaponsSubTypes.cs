using UnityEngine;
using UnityEngine.SocialPlatforms;
using UserMessages;
using GameAnalytic;
using System.Xml.Serialization;

public enum WeaponsSubTypes
{
    MELEE,
    SUBMACHINE,
    PISTOL,
    SHOTGUN,
    RIFLE,
    SNIPER,
    GRENADE,
    LAUNCHER,
    FISTS,
    SPECIAL,
    MINIGUN,
    NONE,
    // Те же категории под другими именами (ChooseWeaponController, PlayerCrosshair)
    SUBMACHINEGUN = SUBMACHINE,
    ASSAULTRIFLE = RIFLE,
    SNIPERRIFLE = SNIPER,
    KNIFE = MELEE,
    // Категории, в каталоге которых пока нет оружия
    SWORD = 12,
    MOLOTOV,
    EXPLOSIVE,
    ADDITIONAL
}
