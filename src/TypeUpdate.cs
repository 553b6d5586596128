/*
 * Update loop choices Fixed, OnAnimatorIK, LateUpdate and Update, plus Common.
 */
using UnityEngine;

public enum TypeUpdate
{
    Common,
    Fixed,
    OnAnimatorIK,
    LateUpdate,Update
}
