/*
 * Tiles copies of Begin along the straight line toward End under a new parent object, with helpers
 * to attach or detach Begin and End and to delete the result.
 */
using OptimizeOnDistance;
using UnityEngine;

public class EditorGenerateEnviroment : MonoBehaviour
{
    public Transform Begin;
    public Transform End;
    public bool X = true;
    public bool Y;
    public bool Z;


    [Range(0, 100)]
    public float PercentOverlay = 5;

    private GameObject par;
    /// <summary>
    /// The step is Begin's world-space renderer size on the first enabled axis (X, then Y, then Z,
    /// or 1 if none), shortened by PercentOverlay. With size.x 4 and 5 percent overlay the step is
    /// 3.8, and a 20-unit gap gives 5 copies at 3.8, 7.6, 11.4, 15.2 and 19 units from Begin. Each
    /// call creates a new parent, and par tracks only the latest one.
    /// </summary>
    public void Generate()
    {
        Vector3 dir = End.position - Begin.position;
        var v = dir.normalized;
        var dis = dir.magnitude;
        MeshRenderer mr = Begin.GetComponent<MeshRenderer>();
        var size = mr.bounds.size;
        float disPart = 1;
        if (X)
        {
            disPart = size.x;
        }
        else if(Y)
        {
            disPart = size.y;
        }
        else if(Z)
        {
            disPart = size.z;
        }
        disPart *= (1 - PercentOverlay / 100);
        int count = (int)(dis / disPart) ;

        par = new GameObject("Parent");
        for (int i = 0; i < count; i++)
        {
            GameObject GO = Instantiate(Begin.gameObject);
            GO.name = Begin.name + "_" + i;
            GO.transform.SetParent(par.transform);
            GO.transform.position = Begin.position + v * disPart * (i+1);
        }
    }

    public void AddBeginEnd()
    {
        if(par != null)
        {
            Begin.SetParent(par.transform);
            End.SetParent(par.transform);
        }
    }

    public void RemoveBeginEnd()
    {
        Begin.SetParent(null);
        End.SetParent(null);
    }

    /// <summary>
    /// Destroys the latest parent along with all its copies. Begin and End are destroyed too if
    /// AddBeginEnd put them under it, so call RemoveBeginEnd first to keep them.
    /// </summary>
    public void Delete()
    {
        if(par != null)
        {
            DestroyImmediate(par);
        }
    }
}
