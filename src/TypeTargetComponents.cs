using UnityEngine;

public enum TypeTargetComponents
{
    None,
    Self,
    Childs,
    Parent,
    Manual

}
