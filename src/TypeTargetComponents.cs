/*
 * Where target components come from: Do_Not_Receive_Components, Self, Childs, Parent or Manual.
 */
using UnityEngine;

public enum TypeTargetComponents
{
    Do_Not_Receive_Components,
    Self,
    Childs,
    Parent,
    Manual

}
