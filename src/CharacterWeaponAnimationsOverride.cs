/*
 * Empty component with no members.
 */
using UnityEngine;

public class CharacterWeaponAnimationsOverride : MonoBehaviour
{
}
