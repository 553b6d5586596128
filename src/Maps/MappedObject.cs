/*
 * Puts a scene object on the map. At Start it creates a MapObject from its serialized info, makes
 * it follow its transform and registers it; when destroyed it unregisters it.
 */
using UnityEngine;

namespace Maps
{
    public class MappedObject : MonoBehaviour
    {
        [SerializeField]
        private MapObjectInfo m_Info;
        private MapObject m_MapObject;
        void Start()
        {
            var trans = transform;
            m_Info.Pos = trans.position;
            m_Info.Rot = trans.rotation;
            m_MapObject = new MapObject(m_Info);
            m_MapObject.SetTarget(trans);
            MapObjectController.Static_Registry(m_MapObject);
        }
        void OnEnable()
        {
            // MapObject holds this same MapObjectInfo instance, so this flag shows or hides the
            // icons on the next map update.
            m_Info.Visible = true;
        }
        void OnDisable()
        {
            m_Info.Visible = false;
        }
        void OnDestroy()
        {
            MapObjectController.Static_Unregistry(m_MapObject);
        }
    }
}
