/*
 * Tracks which clothes a character owns (the ClothFamilies collection) and which it wears
 * (ClothesOnChar, keyed by slot number), and applies the look. Body-slot items swap the
 * SkinnedMeshRenderer's mesh and material for those of a ModelDataPrefab instance. Other items are
 * instantiated under the slot's anchor and kept in CharacterSlots. An item may also occupy
 * additional slots. Dressing first takes off whatever conflicts in its main and additional slots,
 * then records the item in every slot it covers. InitForKostils must run before body items are
 * dressed or undressed. Change and AddCloth report dress and ownership changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClothInventory
{
   public event Action<ClothInfo, bool> Change;
   public event Action<ClothKinds, bool> AddCloth;
 
   private ClothFamilies Clothes = null;
   private CharacterInfo character = null;
   private CharacterSlots slots = null;
   private SkinnedMeshRenderer Renderer = null;
   private Mesh charMesh = null;
   private Material charMaterial = null;
   private Transform capAnchor = null;
   private CharacterAnchors anchors = null;
   //кэш текущей одежды на выодящего человека.
   private Dictionary<int, ClothKinds> ClothesOnChar = new Dictionary<int, ClothKinds>(10);

   public ClothInventory(CharacterSlots curSlots, CharacterAnchors _anchors)
   {
       Clothes = new ClothFamilies(5);
       Init(curSlots, _anchors);
   }

   /// <summary>
   /// Captures the renderer and its current mesh and material as the undressed look that
   /// ClothCostumeOFF restores.
   /// </summary>
   public void InitForKostils(CharacterInfo character)
   {
       Renderer = character.GO.GetComponentInChildren<SkinnedMeshRenderer>();
       charMesh = Renderer.sharedMesh;
       charMaterial = Renderer.material;
   }

   public void Init(CharacterSlots curSlots, CharacterAnchors _anchors)
   {
       // A null slots or anchors argument throws NullReferenceException.
       if (curSlots == null)
           throw new NullReferenceException();
       if (_anchors == null)
           throw new NullReferenceException();

       anchors = _anchors;
       slots = curSlots;
   }	

   public bool GetClothDressStatus(ClothKinds kind)
   {
	  int slotType = (int)GetSlotType(kind);
      ClothKinds current;
      // True only if the item's main slot holds exactly this kind. The slot is read from static
      // data, so the kind need not be owned.
      return ClothesOnChar.TryGetValue((int)GetSlotType(kind), out current) && current == kind;
   }

   public GameObject GetPrefab(ClothKinds kind)
   {
       return StaticDataObjects.Clothes.GetPrefab((int)kind,0);
   }

   public void Dress(ClothKinds kind, bool state)
   {
       if (state)
           ClothON(kind);
       else
           ClothOFF(kind);
   }

   public bool GetCurrentClothBySlot(ClothesSlotType slotType, out ClothKinds kind)
   {
       return ClothesOnChar.TryGetValue((int)slotType, out kind);
   }

   public void ClothON(ClothKinds kind)
   {
       ClothInfo info;
       // Only owned clothes can be dressed; any other kind is ignored without notice.
       if (Clothes.TryGetObjectByType((int)kind, out info))
       {
           // Refused when the target slot is one of the additional slots of the item currently
           // recorded there.
           if (CheckSlot(info.SlotType))
		   {
			   // Сначала снимаем какую то одежду.
			   if(info.SlotType == ClothesSlotType.BODY) ClothCostumeOFF(kind); else ClothOtherOFF(kind, info.SlotType);
			   
               // Takes off items in the new item's main and additional slots and clears the main
               // slot entry, so TakeUpSlots can add the new entries.
               TakeDownSlots(info);

			   // Затем одеваем какую то одежду.
			   if (info.SlotType == ClothesSlotType.BODY) ClothCostumeON(kind, info.SlotType); else ClothOtherON(kind, info.SlotType);
			   
               // The item is recorded in its slots before Change fires, so handlers see the new
               // state.
               TakeUpSlots(info);
               if (Change != null)
                   Change(info, true);
           }
       }
   }

   public void ClothOFF(ClothKinds kind)
   {
       ClothInfo info;
       // Removes the visual in the item's slot whatever kind is shown there; TakeDownSlots then
       // clears the slot entries and also takes off any other kind recorded in them.
       if (Clothes.TryGetObjectByType((int)kind, out info))
       {
		   // Снятие одежды.
		   if (info.SlotType == ClothesSlotType.BODY) ClothCostumeOFF(kind); else ClothOtherOFF(kind, info.SlotType);
           TakeDownSlots(info);

           if (Change != null)
               Change(info, false);
       }
   }

    /// <summary>
    /// Изменить тело и одеть все вZeroCloth кроме костюмов.
    /// </summary>
    /// <param name="kind"></param>
    private void ClothCostumeON(ClothKinds kind, ClothesSlotType slotType)
    {
        // A temporary instance of the prefab supplies the mesh and material and is destroyed once
        // they are assigned to the renderer.
        ModelDataPrefab model = GameObject.Instantiate(GetPrefab(kind)).GetComponent<ModelDataPrefab>();
        
        Renderer.sharedMesh = model.Mesh;
        Renderer.material = model.Material;
        GameObject.Destroy(model.gameObject, 0f);
    }

    private void ClothCostumeOFF(ClothKinds kind)
    {
        // Restores the mesh and material captured by InitForKostils.
        Renderer.sharedMesh = charMesh;
        Renderer.material = charMaterial;
    }
   /// <summary>
   /// Не костюмы кроме ZeroCloth.
   /// </summary>
   /// <param name="kind"></param>
   private void ClothOtherON(ClothKinds kind, ClothesSlotType slotType)
   {
       // Anchors are looked up by the slot number.
       Transform anchor = anchors.GetAnchor((int)slotType);
       ModificationInventoryItem modificationInventory = anchor.GetComponent<ModificationInventoryItem>();
       GameObject clothObj = null;
	   // With a ModificationInventoryItem on the anchor, the object spawns at the prefab's own
	   // pose and is passed to SetModification with a key for this kind; otherwise it spawns at
	   // the anchor's pose.
	   if (modificationInventory == null)
			clothObj = GameObject.Instantiate(GetPrefab(kind), anchor.position, anchor.rotation) as GameObject;
	   else
			clothObj = GameObject.Instantiate(GetPrefab(kind)) as GameObject;
      
      // worldPositionStays true keeps the world pose that was just set while the object is
      // parented.
      clothObj.transform.SetParent(anchor, true);
	  
	  if(modificationInventory != null)
			modificationInventory.SetModification(new ModificationInventoryItem.ModificationKey(kind), clothObj.transform);
      // Registered in the slot so that ClothOtherOFF can find and destroy it.
      slots.AddObjectToSlot((int)slotType, clothObj);
   }

   private void ClothOtherOFF(ClothKinds kind, ClothesSlotType slotType)
   {
       GameObject go;
       // Destroys only when the slot held an object.
       if (slots.RemoveSlot((int)slotType, out go) && go != null)
           GameObject.Destroy(go);
   }

   /// <summary>
   /// true - если слот доступен - иначе false
   /// </summary>
   /// <param name="slotType">слот одежды</param>
   /// <returns>возвращает возможность нанесения элемента одежды на этот слот.</returns>
   private bool CheckSlot(ClothesSlotType slotType)
   {
       ClothKinds current;
       ClothInfo info;
       //если слот занят
       if (ClothesOnChar.TryGetValue((int)slotType, out current))
       {
           //берем текущую одежду надетую на слот.
           if (Clothes.TryGetObjectByType((int)current, out info))
           {
               //берем все дополнительные слоты этой одежды.
               ClothesSlotType[] additstypes = info.AdditionalSlots;
               //если наш проверяемый слот принадлежит другой одежде
               foreach (ClothesSlotType type in additstypes)
               {
                   if (type == slotType)
                       //слот занят - возращаем невозможность нанесения элемента одежды.
                       return false;
               }
           }
       }
       //доступен слот
       return true;
   }

   /// <summary>
   /// Example: a new item has main slot A and additional slot B, and item X is worn on A. X is
   /// taken off through ClothOFF and A's entry is removed. On B, any other kind is taken off, while
   /// an entry of the new kind itself is only removed.
   /// </summary>
   private void TakeDownSlots(ClothInfo newCloth)
   {
	   // ID одежды полученной у игрока.
	   ClothKinds newDressClothKind = (ClothKinds)newCloth.ID;
	   
	   // Дополнительные слоты одежды полученной у игрока.
       ClothesSlotType[] additionals = newCloth.AdditionalSlots;
	   
	   // Одежда надетая на персонажа.
	   ClothKinds currentDressClothKind;
		
		// Основной слот одежды полученной у игрока.
		if(ClothesOnChar.TryGetValue((int)newCloth.SlotType, out currentDressClothKind))
		{
			// Taking off a different item recurses through ClothOFF, which clears that item's own
			// slots and fires Change.
			if(currentDressClothKind != newDressClothKind)
				ClothOFF(currentDressClothKind);
		}
		
		// Removed in every case, so the main slot can be added again, also when the same item is
		// dressed twice.
		ClothesOnChar.Remove((int)newCloth.SlotType);
		
		// Дополнительные слоты одежды полученной у игрока.
		if(additionals != null)
		{
			for(int i = 0; i < additionals.Length; i++)
			{
				int addSlot = (int)additionals[i];	
				if (ClothesOnChar.TryGetValue(addSlot, out currentDressClothKind))
				{
					if(currentDressClothKind != newDressClothKind)
					{
						ClothOFF(currentDressClothKind);
					}
					else
					{
						ClothesOnChar.Remove(addSlot);
					}
				}
			}
		}
   }

   /// <summary>
   /// Dictionary.Add throws on a key that is still present, so every slot listed here must already
   /// be cleared by TakeDownSlots.
   /// </summary>
   private void TakeUpSlots(ClothInfo newCloth)
   {
	   // Одежда на надета на персонажа.
       ClothKinds kind = (ClothKinds)newCloth.ID;
	   
	   // Надевание основного слота одежды персонажа.
       ClothesOnChar.Add((int)newCloth.SlotType, kind);

	   // Дополнительные слоты одежды на надета на персонажа.
       ClothesSlotType[] additionals = newCloth.AdditionalSlots;
       if (additionals != null)
	   {
			// Надевание дополнительных слотов одежды персонажа.
           foreach (ClothesSlotType slot in additionals)
               ClothesOnChar.Add((int)slot, kind);
	   }
   }

   private void PrintCurClothes(ClothKinds kind)
   {
   }

   public bool GetClothStatus(ClothKinds kind)
   {
       // Checks ownership only, not whether the item is worn.
       return Clothes.CheckByType((int)kind);
   }

   public void AddClothes(ClothKinds kind)
   {
       // AddCloth fires with true only when the collection reports that it added the kind.
       if (Clothes.AddObjectByType((int)kind))
           if (AddCloth != null)
               AddCloth(kind, true);
   }

   /// <summary>
   /// Dresses the kind even if it was already owned.
   /// </summary>
   public void AddAndDress(ClothKinds kind)
   {
       AddClothes(kind);
       ClothON(kind);
   }

   public ClothesSlotType GetSlotType(ClothKinds kind)
   {
       // Reads the slot from static data, not from the owned collection.
       return StaticDataObjects.Clothes.GetInfo<ClothInfo>((int)kind).SlotType;
   }

   public void RemoveClothes(ClothKinds kind)
   {
       // A worn item is undressed before it leaves the collection, because ClothOFF acts only on
       // owned kinds.
       if (GetClothStatus(kind))
       {
           //при удалении одежда обязательно снимается с одного игрока
           if (GetClothDressStatus(kind))
               Dress(kind, false);
           if (Clothes.RemoveObjectByType((int)kind))
               if (AddCloth != null)
                   AddCloth(kind, false);
       }
   }
}
