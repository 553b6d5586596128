/*
 * A trigger zone that, on entry, asks ControllerEnterToBuilding.I to enter the building of its
 * Type and ID, passing a callback that reports the Type name through the AnalyticMessages stub.
 */
using System;
using IoCPlusPlus;
using UnityEngine;

public class AnalyticMessages
{
    public static void OpenInteractiveBulding(string str)
    {
        
    }
}

public class MapInteractiveObject : TriggerZone
{
    public ObjectType Type;
    public int ID;

    protected void Awake()
    {
        Enter += EnterToZone;
    }


    void AnalyticMessage () {
        AnalyticMessages.OpenInteractiveBulding(Type.ToString());
    }
    protected virtual void EnterToZone()
    {
        if (ControllerEnterToBuilding.I)
        {
            ControllerEnterToBuilding.I.EnterToInteractive(Type, ID, AnalyticMessage);
        }
    }
}
