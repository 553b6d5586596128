/*
 * Kit kinds: first aid, armor and repair.
 */
using UnityEngine;

public enum TypeKit
{
   FirstAid,
   Armor,
   Repair
}
