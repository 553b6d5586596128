/*
 * Copies the box colliders of mainGO onto every object under GO that uses the same shared mesh.
 * Get strips all box colliders from each MeshFilter under GO other than mainGO, inactive ones included, then adds
 * one new collider per collider on mainGO, copying its center and size.
 */
using UnityEngine;

public class AutoBoxCollider : MonoBehaviour {

    public GameObject GO;
    public GameObject mainGO;

    public void Get()
    {
        MeshFilter[] mfs = GO.GetComponentsInChildren<MeshFilter>(true);
        MeshFilter mfMain = mainGO.GetComponent<MeshFilter>();
        BoxCollider[] bcMain = mainGO.gameObject.GetComponents<BoxCollider>();
        BoxCollider[] bcs = mainGO.GetComponents<BoxCollider>();
               

        for (int i = 0; i < mfs.Length; i++)
        {
            if (mfs[i].gameObject == mainGO) continue;
            BoxCollider[] box_colliders = mfs[i].GetComponents<BoxCollider>();

            for (int k = 0; k < box_colliders.Length; k++)
            {
                DestroyImmediate(box_colliders[k]);
            }

            // Meshes are compared by reference, so an object using a different mesh asset with the
            // same geometry only loses its colliders and gets none back.
            if (mfMain.sharedMesh == mfs[i].sharedMesh)
            {
                for (int j = 0; j < bcs.Length; j++)
                {
                    var startGO = mfs[i].gameObject.AddComponent<BoxCollider>();
                    startGO.center = bcs[j].center;
                    startGO.size = bcs[j].size;
                }
            }
        }
    }

    void Start () {
		
	}
	
	void Update () {
		
	}
}
