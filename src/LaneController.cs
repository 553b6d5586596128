/*
 * Serializable road lane data: the lane's points, plus links from its start and end to a target
 * lane and point by number, each carrying a rule.
 */
using System;
using UnityEngine;
[Serializable]
public class LaneController
{
    public Vector3[]   points;//точки на дороге,начала и концы для проезда
    public short       CountPoints;
    public int              ID;
    public LaneToLane[]     lanesFromStart;
    public LaneToLane[]     lanesFromEnd;
    [Serializable]
    public class LaneToLane
    {
        public short        NumTargetLane;
        public short        NumTargetPoint;
        /// <summary>
        /// Not serialized, so after loading this reference is null until code assigns it.
        /// </summary>
        [NonSerialized]
        public LaneController       targetLane;
        public Rule         rule;
    }
}
