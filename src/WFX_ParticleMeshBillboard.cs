/*
 * Keeps a particle mesh facing the current camera by rewriting its vertices before each render.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour
{
    private Mesh mesh;
    private Vector3[] vertices;
    private Vector3[] rvertices;
    
    void Awake()
    {
        // Working on a clone keeps the vertex edits off the shared mesh asset. vertices holds the
        // untouched positions that every render starts from.
        mesh = (Mesh)Instantiate(GetComponent<ParticleSystemRenderer>().mesh);
        GetComponent<ParticleSystemRenderer>().mesh = mesh;
        vertices = new Vector3[mesh.vertices.Length];
        for (int i = 0; i < vertices.Length; i++) {
            vertices[i] = mesh.vertices[i];
        }
        rvertices = new Vector3[vertices.Length];
    }

    void OnDestroy()
    {
        if (mesh != null)
            Destroy(mesh);
    }

    void OnWillRenderObject()
    {
        if(mesh == null || Camera.current == null)
            return;

        // Rotating by the camera orientation and then by the inverse of the object's rotation
        // cancels the object's own turn, so the rendered mesh takes the camera's orientation.
        Quaternion camRotation = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
        Quaternion inverseRotation = Quaternion.Inverse(transform.rotation);

        for (int i = 0; i < rvertices.Length; i++)
        {
            rvertices[i] = camRotation * vertices[i];
            rvertices[i] = inverseRotation * rvertices[i];
        }
        mesh.vertices = rvertices;

    }
}
