/*
 * Describes one costume: its main slot, any extra slots it also takes, and whether it counts as a
 * cap.
 */
using System;
using UnityEngine;

public class ClothInfo : IdentifierClass
{
	public bool IsCap = false;
    public ClothesSlotType SlotType = ClothesSlotType.BODY;
	public ClothesSlotType[] AdditionalSlots = null;

    public ClothInfo(ClothesSlotType slotType,
                     int id = int.MinValue,
                     ClothesSlotType[] additionalSlots = null,
					 bool isCap = false)
	{
		this.ID = id;
		this.Type = int.MinValue;

		SlotType = slotType;
		this.IsCap = isCap;
		
		// A null list becomes an empty array, so hasAdditionalSlots can read Length right after
		// construction without a null check.
		this.AdditionalSlots = additionalSlots == null ? new ClothesSlotType[0] : additionalSlots;
    }

	public bool hasAdditionalSlots()
	{
		if (AdditionalSlots.Length == 0)
			return false;

		return true;
	}
}
