/*
 * At Start, places m_Obj, or a fresh copy of it, under the spawner's current object or else under
 * this object, at zero local offset.
 */
using PrilaVan;
using UnityEngine;

public class ChildAdder : MonoBehaviour
{
    [SerializeField]
    private IObjectForWaypoint m_Spawner;
    [SerializeField]
    private GameObject m_Obj;

    private void Start()
    {
        if (m_Obj == null)
        {
            return;
        }

        Transform parent = m_Spawner != null ? m_Spawner.Get().transform: this.transform;
        Transform t;
        // A prefab asset belongs to no scene and has an empty scene name, so it is instantiated; a
        // scene object is moved as is.
        if (string.IsNullOrEmpty(m_Obj.scene.name))
        {
            t = GameObject.Instantiate(m_Obj).transform;
        }
        else
        {
            t = m_Obj.transform;
        }

        t.parent = parent;
        t.localPosition = Vector3.zero;
    }
}
