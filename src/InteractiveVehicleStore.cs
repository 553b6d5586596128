/*
 * Manages the zones where bought vehicles appear. Awake creates the overlap buffer and, once, a
 * trigger object for each zone, and it lifts each spawn position onto the terrain.
 * CreateVehicleInZone finds a zone by ID and runs CheckZone on its box before instantiating the
 * vehicle prefab at the zone's spawn position and rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InteractiveVehicleStore : MonoBehaviour
{

    public InteractiveCreateZone[] InteractiveZones;

    public GameObject TriggerPrefab;

    /// <summary>
    /// Starts with five slots and is replaced by a larger array when a query fills it.
    /// </summary>
    private Collider[] arrayCLD;

    private List<GameObject> gos = new List<GameObject>(20);

    private void Awake()
    {
        arrayCLD = new Collider[5];
        CreateTriggerZones();
    }

    private void CreateTriggerZones()
    {
        if (TriggerPrefab == null)
        {
            return;
        }
        
        GameObject go;
        for (int i = 0; i < InteractiveZones.Length; i++)
        {
            // The spawn height becomes the terrain height there plus 0.1.
            InteractiveZones[i].Position.y = ControllerTerrain.GetHeight(InteractiveZones[i].Position) + 0.1f;
            go = Instantiate(TriggerPrefab, InteractiveZones[i].PositionTriggerZone, InteractiveZones[i].Qua);
        }
        // Clearing the prefab means a second call creates no further triggers.
        TriggerPrefab = null;
    }

    /// <summary>
    /// Returns a new empty object named EmptyCar when no zone has the ID. Returns null when the
    /// zone exists but no prefab is found.
    /// </summary>
    public GameObject CreateVehicleInZone(int zoneID, int type, int category)
    {
        for (int i = 0; i < InteractiveZones.Length; i++)
        {
            if (InteractiveZones[i].ID == zoneID)
            {
                CheckZone(InteractiveZones[i]);
                return CreateVeh(InteractiveZones[i], type, category);
            }
        }
        return new GameObject("EmptyCar");
    }
    public GameObject CreateVehicleInZone(int zoneID, IdentifierClass id)
    {
        // A VehicleModel identifier supplies Category as the category, and other identifiers fall
        // back to Type.
        return CreateVehicleInZone(zoneID, id.ID, id is VehicleModel ? ((VehicleModel)id).Category : id.Type);
    }

    private GameObject CreateVeh(InteractiveCreateZone icz, int type, int category)
    {
        CategoryVehicle cat = (CategoryVehicle)category;
        GameObject go = StaticDataObjects.VehicleData(cat).GetPrefab(type, 2);
        if (go == null)
        {
            return null;
        }

        go = Instantiate(go, icz.Position, icz.Qua);
        return go;
    }
    private GameObject CreateVeh(InteractiveCreateZone icz, IdentifierClass id)
    {
        return CreateVeh(icz, id.ID, id.Type);
    }

    private void CheckZone(InteractiveCreateZone icz)
    {
        gos.Clear();
        // Covers all layers and ignores trigger colliders. A count equal to the buffer size may
        // mean hits were dropped, so the query is repeated with the allocating OverlapBox, and its
        // result becomes the buffer. With 5 slots and 5 hits, the second query returns every hit.
        int count = Physics.OverlapBoxNonAlloc(icz.Center, icz.HalfSize, arrayCLD, icz.Qua, ~0, QueryTriggerInteraction.Ignore);
        if (count == arrayCLD.Length)
        {
            arrayCLD = Physics.OverlapBox(icz.Center, icz.HalfSize, icz.Qua, ~0, QueryTriggerInteraction.Ignore);
            count = arrayCLD.Length;
        }

        if (count == 0)
        {
            return;
        }

        CarInfo car;
        GameObject l_go;
        CharacterInfo npc;
        for (int i = 0; i < count; i++)
        {
            l_go = arrayCLD[i].gameObject;
            // Skips objects already recorded in gos during this call.
            if (gos.Contains(l_go))
            {
                continue;
            }

            car = l_go.GetComponent<CarInfo>();
            if (car != null)
            {
                // Cars with AI disabled are deactivated, and cars with AI enabled are left in
                // place.
                if (!car.AI.enabled)
                {
                    car.GO.SetActive(false);
                }
                gos.Add(car.GO);
            }
            else
            {
                npc = l_go.GetComponent<CharacterInfo>();
                if (npc != null)
                {
                    // Characters are moved by three times TransUtil.V3Up.
                    npc.TF.position += TransUtil.V3Up * 3;
                    gos.Add(npc.GO);
                }
            }
        }
    }
}
