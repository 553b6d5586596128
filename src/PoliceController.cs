/*
 * Holds serialized spawn settings only: an overall cap, and a list of prefabs where each has its
 * own cap and a chance value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PoliceController : MonoBehaviour
{
    [Serializable]
    struct ObjectInfo
    {
        public GameObject Obj;
        public int MaxCount;
    }

    [Serializable]
    class SpawnObjectInfo
    {
        public ObjectInfo SpawnInfo;
        public int Chance;
    }

    [Serializable]
    class Info
    {
        public int MaxCommonCount;
        public List<SpawnObjectInfo> SpawnList;
    }

    [SerializeField] private Info m_SpawnInfo;
}
