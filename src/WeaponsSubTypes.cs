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
    NONE
}
