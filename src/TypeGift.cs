/*
 * Gift kinds: none or box.
 */
using UnityEngine;

public enum TypeGift
{
    None,
    Box
}
