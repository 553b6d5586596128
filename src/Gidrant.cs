/*
 * Once the object loses its FixedJoint, spawns the fountain at this position, then removes only
 * this component, so the fountain appears once.
 */
using UnityEngine;

public class Gidrant : MonoBehaviour
{
    public Transform fontan;

    void Update()
    {
        if (GetComponent<FixedJoint>() == null)
        {
            // Uses the fountain prefab's own rotation, not the hydrant's.
            Instantiate(fontan, transform.position, fontan.rotation);
            Destroy(this);
        }
    }
}
