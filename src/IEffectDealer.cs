/*
 * Effect source exposing its IOwner and the MyEffect array it deals.
 */
using UnityEngine;

public interface IEffectDealer 
{
    IOwner Owner { get; }

    MyEffect[] Effects { get;}
}
