/*
 * Enumerates motorcycle models by name.
 */
using UnityEngine;

public enum MotoKinds
{
    AngryAndy,
    VeryAngryAndy,
    FlashXBoosted,
    DustInvader,
    Jumper,
    FlashA

}
