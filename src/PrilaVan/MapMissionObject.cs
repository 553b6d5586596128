/*
 * Enables or disables the MappedObject component fetched from the same object in Awake, so that
 * component must be present.
 */
using UnityEngine;
using Maps;

namespace PrilaVan
{
	public class MapMissionObject : MonoBehaviour, IMissionMapObject
	{
        MappedObject m_MappedObject;

		void Awake()
        {
            m_MappedObject = GetComponent<MappedObject>();
        }
        public void Activate()
        {
            m_MappedObject.enabled = true;
        }

        public void Deactivate()
        {
            m_MappedObject.enabled = false;
        }
    }
}
