/*
 * Pairs an ID with an additional ID.
 */
using UnityEngine;

public struct TypeData
{
    public int ID;
    public int ADD_ID;
}
