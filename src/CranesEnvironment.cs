/*
 * Registers this environment under key 0 and exposes it through a cached static lookup.
 */
using UnityEngine;
using Misc;

public class CranesEnvironment : AbstractStaticObjectEnvironment
{
    static AbstractStaticObjectEnvironment _I;

    public CranesEnvironment()
    {
        // innerID must be set here, before Awake uses it as the registration key.
        innerID = ID;
    }

    public static AbstractStaticObjectEnvironment I
    {
        get
        {
            // The overloaded Unity null check also treats a destroyed object as null, so the
            // lookup runs again after the environment is destroyed.
            if(_I == null) _I = Get(ID);
            return _I;
        }
    }
    
    static int ID = 0;
}
