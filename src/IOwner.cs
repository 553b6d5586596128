/*
 * Owner contract giving the owner type, game object and anchor, and checking whether a Transform
 * is ignored.
 */
using UnityEngine;

public interface IOwner
{
    TypeOwner GetTypeOwner { get; }

    bool CheckIgnoreObject(Transform obj);

    GameObject GameObj { get; }

    IAnchor Anchor { get; }
}

public enum TypeOwner
{
    Character
}
