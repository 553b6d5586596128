/*
 * Holds every pedestrian lane of the scene. Lane links (LaneToLane.targetLane) are not serialized,
 * so OnAwake points them at the lanes their NumTargetLane numbers name.
 */
using UnityEngine;

public class MetaLanesController : MonoSingleton<MetaLanesController>
{
    /// <summary>
    /// Все полосы пешеходов
    /// </summary>
    public LaneController[] lanes;

    public int CountLanes { get { return lanes == null ? 0 : lanes.Length; } }

    protected override void OnAwake()
    {
        for (int i = 0; i < CountLanes; i++)
        {
            LinkLanes(lanes[i].lanesFromStart);
            LinkLanes(lanes[i].lanesFromEnd);
        }
    }

    private void LinkLanes(LaneController.LaneToLane[] links)
    {
        if (links == null)
            return;
        for (int i = 0; i < links.Length; i++)
        {
            int num = links[i].NumTargetLane;
            links[i].targetLane = num >= 0 && num < CountLanes ? lanes[num] : null;
        }
    }
}
