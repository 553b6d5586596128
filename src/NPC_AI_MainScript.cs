/*
 * NPC AI enums for occupation, life form, gender, voice and behavior, several ending in ItsEmpty,
 * plus a serializable Vector3 range with Max and Min.
 */
using UnityEngine;
using System;

public enum NPC_AI_MOccupation
{
    Cop,
    Townspeople,
    Bandit,
    BurgerBoy,
    Homeless,
    Driver,
    ItsEmpty
}

public enum NPC_AI_MLifeForm
{
    Human,
    Other
}

[Serializable]
public struct Vector3Range
{
    public Vector3 Max;
    public Vector3 Min;
}

public enum NPC_AI_MGender
{
    Male,
    Female,
    ItsEmpty
}

public enum NPC_AI_MVoiceSelector
{
    Voice1,
    Voice2,
    Voice3,
    ItsEmpty
}

public enum NPC_AI_MBehavior
{
    Aggresive,
    Neutral,
    Cowardly,
    ItsEmpty
}
