/*
 * Declares a serializable cover slot (an occupied flag plus a position) and a component that, one
 * second after Start, gives its object a G_17 and puts it in the player's hands.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MasterAI;
using PrilaVan;

[Serializable]
public class CoverBase
{
	public bool occupied;
	public Transform Position;
}

public class GivePlayerGun : MonoBehaviour
{
    private System.Collections.IEnumerator GiveWeapon()
    {
        yield return new WaitForSeconds(1f);
        CharacterHelper.GiveCharacterWeapon(gameObject, WeaponsKinds.G_17, true);
        PlayerHelper.TakeInHandsPlayerWeapon(WeaponsKinds.G_17);
    }

    private void Start()
    {
        StartCoroutine(GiveWeapon());
    }
}
