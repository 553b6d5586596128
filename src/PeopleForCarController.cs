/*
 * Keeps a capped pool of bystanders that vehicles carry as passengers. GetObject first reuses a
 * parked character and asks the walker controller for a new one only while currentCount is below
 * MaxPassengers. ReturnObject parks a character inactive and lowers the count, while ReturnPolice
 * hands officers back to the police pool.
 */
using PrilaVan;
using System.Collections.Generic;
using UnityEngine;

public class PeopleForCarController : MonoBehaviour
{
    public static PeopleForCarController Instance;

    public int MaxPassengers = 25;

    List<GameObject> ActiveObjects;
    List<GameObject> DeactiveObjects;
    private int currentCount;

    Transform pool;

    void Awake()
    {
        Instance = this;

        ActiveObjects = new List<GameObject>(MaxPassengers);
        DeactiveObjects = new List<GameObject>(MaxPassengers);

        pool = new GameObject().transform;
        pool.name = "PASSENGERS_POOL";

    }

    GameObject GetNewObject()
    {
        return WalkerMetaController.I.RespawnNotLinkedMan();
    }

    public bool GetObject(out GameObject obj)
    {
        obj = null;
        if (DeactiveObjects != null && DeactiveObjects.Count > 0)
        {
            obj = DeactiveObjects[0];
            DeactiveObjects.RemoveAt(0);
            // A parked entry that Unity reports as null, such as a destroyed object, is replaced
            // by a fresh spawn.
            if (obj != null)
            {
                obj.SetActive(true);
            }
            else
            {
                obj = GetNewObject();
                if (obj == null) return false;
            }
            // The count grows on reuse too, so it tracks characters currently handed out rather
            // than the number ever spawned.
            currentCount++;
            return true;
        }
        else if (currentCount < MaxPassengers)
        {
            obj = GetNewObject();
            if (obj != null)
            {
                obj.SetActive(true);
            }
            else return false;

            currentCount++;
            return true;
        }
        return false;
    }

    public void ReturnObject(GameObject obj)
    {
        // The player is never parked, and the count stays unchanged for the player.
        if (CharacterExtensions.IsPlayer(obj)) return;

        DeactiveObjects.Add(obj);

        obj.SetActive(false);
        currentCount--;
    }


    public void ReturnPolice(GameObject obj)
    {
        if (obj == null) return;
        var townMan = obj.GetComponent<NPC_HumanAI_Townspeople>();
        if(townMan != null)
        {
            if(FMPoliceController.ReturnInPool(townMan.PoliceType, obj.GetComponent<WalkerController>())) return;
        }       
        
        // Anything the police pool does not take back is destroyed after two seconds.
        Destroy(obj, 2f);
    }
}
