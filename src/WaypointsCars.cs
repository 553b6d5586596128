/*
 * Treats its first child as the main checkpoint trigger and every other child as a waypoint, and
 * exposes the last awakened instance through I.
 */
using UnityEngine;

public class WaypointsCars : MonoBehaviour
{
	private Transform[] Waypoints;
	public static WaypointsCars I;

    //CheckPoint trigger
    [HideInInspector]
    public TriggerZone MainCheckPoint;
    
    private void Awake()
    {
		// Overwritten by each instance that wakes, so only one is reachable through I.
		I = this;

        //Main check point init
        MainCheckPoint = transform.GetChild(0).GetComponent<TriggerZone>();
        MainCheckPoint.gameObject.SetActive(false);

        //Waypoints init
        Waypoints = new Transform[transform.childCount - 1];
        for (int i = 1; i < transform.childCount; i++)
        {
            Waypoints[i - 1] = transform.GetChild(i);
        } 
    }

    /// <summary>
    /// Shows the checkpoint and registers it with CheckPointArrow; InActiveMainCheckPoint undoes
    /// both.
    /// </summary>
    public void ActiveMainCheckPoint()
    {
        //Open main check point
        MainCheckPoint.gameObject.SetActive(true);
        //Add main check point to arrow target
        CheckPointArrow.Static_AddTarget(MainCheckPoint.gameObject.transform);
    }

    public void InActiveMainCheckPoint()
    {
        MainCheckPoint.gameObject.SetActive(false);
        CheckPointArrow.Static_Remove(MainCheckPoint.gameObject.transform);
    }

	public Transform GetWaypoint()
    {
        // Returns null when there are no waypoints; otherwise it makes a uniform pick, since
        // integer Random.Range excludes the maximum.
        return (Waypoints != null && Waypoints.Length > 0) ? Waypoints[Random.Range(0, Waypoints.Length)] : null;
    }  
}
