/*
 * Builds a character's inventory from one shared slot set, bone anchors, and weapon and cloth
 * inventories using those slots. The character's initialisation calls InitContainer, which stores
 * this inventory on the character and creates the parts in order: anchors need the character's
 * Animator, and clothes need both the slots and the anchors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InventoryItem
{
	public int Available = 1;
}

#region AnchorsClass

public sealed class CharacterAnchors
{
	const string CapNameAnchor = "CapAnchor";
	const string HandNameAnchor = "HandAnchor";
	const string HeadNameAnchor = "HeadAnchor";

	const string AnchorName = "Anchor";

	Dictionary<int, Transform> anchors;

	public CharacterAnchors(Animator anim)
	{
		// Keys are slot numbers: 4 left hand, 5 right hand, 0 head, 6 neck.
		anchors = new Dictionary<int, Transform>(ClothStaticData.CountSlotType)
		{
			{ 4, anim.GetBoneTransform(HumanBodyBones.LeftHand) },
			{ 5, anim.GetBoneTransform(HumanBodyBones.RightHand) },
			{ 0, anim.GetBoneTransform(HumanBodyBones.Head) },
			{ 6, anim.GetBoneTransform(HumanBodyBones.Neck) }
		};
	}

	/// <summary>
	/// Starts from the left hand bone and returns its child named anchorName when that name is
	/// non-empty and the child exists.
	/// </summary>
	Transform GetAnchorInBone(Animator animator, HumanBodyBones bone, string anchorName = "")
	{
		Transform feetBone = animator.GetBoneTransform(HumanBodyBones.LeftHand);
		if (feetBone != null && !string.IsNullOrEmpty(anchorName))
		{
			Transform findBone = feetBone.Find(anchorName);
			if (findBone != null)
				feetBone = findBone;
		}
		return feetBone;
	}

	/// <summary>
	/// Slots without a registered bone give null.
	/// </summary>
	public Transform GetAnchor(int type)
	{
		Transform bone;
		anchors.TryGetValue(type, out bone);
		return bone;
	}
}
#endregion
public class CharacterInventory : MonoBehaviour, IAnchor, IContainerInit<CharacterInfo>
{
	CharacterAnchors anchors;
	public WeaponInventory Weapons;
	public ClothInventory Clothes;
	public CharacterSlots Slots;

    public event Action Change;

	public void InitContainer(CharacterInfo character)
	{
		character.Inventory = this;
		Init(character);
	}

	void Init(CharacterInfo character)
	{
		Slots = new CharacterSlots();
		anchors = new CharacterAnchors(character.Anim);
		Weapons = new WeaponInventory(Slots);
		Clothes = new ClothInventory(Slots, anchors);
		Clothes.InitForKostils(character);
	}

	public Transform GetAnchor(int slot) { return anchors.GetAnchor(slot); }
}
