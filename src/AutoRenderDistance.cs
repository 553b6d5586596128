/*
 * Assigns per-mesh render distances to the objects under GO and keeps them in a JSON file. Get
 * groups the MeshFilters by shared mesh in dict, gives each group's first object a
 * RenderOnDistance, and rebuilds datas, taking distances from wtj once a saved or loaded list
 * exists. AcceptChange spreads one object's distance to the rest of its group, and SaveToJSON
 * writes one distance per mesh name. Calling LoadFromJSON before Get applies the stored distances,
 * and dict keeps its groups between Get calls until ClearDict.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.IO;

using OptimizeOnDistance;

public class AutoRenderDistance : MonoBehaviour {

    /// <summary>
    /// Folder under Application.dataPath that holds RenderOnDistance.txt.
    /// </summary>
    private const string RootName = "/_NoInProject_/_help_info_";

    public GameObject GO;
    public bool OffMeshInEditor;

    public List<Data> datas;

    [System.Serializable]
    public class WrapperToJson
    {
        [System.Serializable]
        public class DataToJSON
        {           
            public string nameMesh;
            public float dist;
        }
        public List<DataToJSON> dataSave;

        /// <summary>
        /// Converts datas into one name and distance pair per mesh, walking the list backwards and
        /// taking the distance of each group's first entry. Names that occur more than once are
        /// logged as errors, and the indices of the matching entries are collected and passed to
        /// RemoveAt.
        /// </summary>
        public void GetDataSave(List<Data> list)
        {
            dataSave = new List<DataToJSON>();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Data D = list[i];            
                dataSave.Add(new DataToJSON() { dist = D.list[0].Rod.Dist, nameMesh = D.mesh.name });
            }
            
            List<int> listEraseIndex = new List<int>();
            for (int i = 0; i < dataSave.Count; i++)
            {
                for (int j = i - 1; j >= 0; j--)
                {
                    if (j != i)
                    {
                        if (dataSave[j].nameMesh == dataSave[i].nameMesh)
                        {
                            listEraseIndex.Add(i);
                            Debug.LogError(this.GetType() + " error: nameMesh=" + dataSave[j].nameMesh + " is dublicat");
                            break;
                        }
                    }
                }
            }
            for (int i = listEraseIndex.Count - 1; i >= 0; i--)
            {
                dataSave.RemoveAt(listEraseIndex[i]);
            }
        }        
    }
    /// <summary>
    /// Stays non-null with a null dataSave until SaveToJSON or LoadFromJSON fills it. Get uses that
    /// null check to choose between bounds-based and stored distances.
    /// </summary>
    WrapperToJson wtj = new WrapperToJson();

    [System.Serializable]
    public class Data
    {
        public Mesh mesh;
        public RenderDATA[] list;
        public int count;
    }

    [System.Serializable]
    public class RenderDATA
    {
        public GameObject go;
        public MeshRenderer mr;
        public RenderOnDistance Rod;
        public Vector3 pos;
    }

	public void SaveToJSON()
    {
        // FileMode.Create creates the file when it is missing, and it empties an existing file before
        // the new JSON is written.
        using (FileStream fs = new FileStream(Application.dataPath + RootName + "/RenderOnDistance.txt", FileMode.Create))
        {
            wtj.GetDataSave(datas);
            string json = JsonUtility.ToJson(wtj);
            Debug.Log(json);
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            fs.Write(bytes, 0, bytes.Length);
        }
    }

    public void LoadFromJSON()
    {
        wtj.GetDataSave(datas);
        using (StreamReader reader = new StreamReader(Application.dataPath + RootName + "/RenderOnDistance.txt"))
        {
            // Replaces wtj entirely, so the stored list governs the next Get call.
            wtj = JsonUtility.FromJson<WrapperToJson>(reader.ReadToEnd());           
        }
    }

    /// <summary>
    /// Finds the group containing go and copies go's current RenderOnDistance.Dist to every member
    /// of that group whose DontRegister is false, then returns at the first match. The loop range
    /// comes from count, which Get sets.
    /// </summary>
    public void AcceptChange(GameObject go)
    {
        for (int i = datas.Count - 1; i >= 0; i--)
        {
            Data D = datas[i];
            RenderDATA[] arrayRod = D.list;
            for (int j = D.count - 1; j >= 0; j--)
            {
                RenderDATA rd = arrayRod[j];
                if (rd.go == go)
                {
                    float distanceGO = go.GetComponent<RenderOnDistance>().Dist;
                    D = datas[i];
                    arrayRod = D.list;
                    for (int k = D.count - 1; k >= 0; k--)
                    {
                        if (arrayRod[k].Rod == null)
                        {
                            arrayRod[k].Rod = arrayRod[k].go.AddComponent<RenderOnDistance>();
                        }
                        if (arrayRod[k].Rod.DontRegister == false)
                        {
                            arrayRod[k].Rod.Dist = distanceGO;
                        }
                    }
                    return;
                }
            }
        }
    }

    Dictionary<Mesh, List<GameObject>> dict = new Dictionary<Mesh, List<GameObject>>();
    public void ClearDict()
    {
        dict.Clear();
    }
	
    public void Get()
    {
        MeshFilter[] mfs = GO.GetComponentsInChildren<MeshFilter>(true);
        for (int i = 0; i < mfs.Length; i++)
        {
            if (mfs[i].sharedMesh == null)
            {
                continue;
            }
            // The first object seen with a mesh starts the group and gets a distance from the
            // mesh's local bounds: the largest of max.x, max.y, max.z and 100. For max (3, 250, 5)
            // the result is 250, and for (2, 4, 6) it is 100.
            if (dict.ContainsKey(mfs[i].sharedMesh) == false)
            {
                dict.Add(mfs[i].sharedMesh, new List<GameObject>() { mfs[i].gameObject });

                RenderOnDistance rod = mfs[i].GetComponent<RenderOnDistance>();
                if (rod == null)
                {
                    rod = mfs[i].gameObject.AddComponent<RenderOnDistance>();
                }
                Bounds b = mfs[i].sharedMesh.bounds;
                Vector3 max = b.max;
                rod.Dist = Mathf.Max(new float[] { max.x, max.y, max.z, 100 });
            }
            else
            {
                // Later objects with the same mesh join the group once, so repeated Get calls do
                // not add them twice even though dict survives between calls.
                if (dict[mfs[i].sharedMesh].Contains(mfs[i].gameObject) == false)
                {
                    GameObject goTMP = mfs[i].gameObject;
                    Mesh Xmesh = mfs[i].sharedMesh;
                    dict[mfs[i].sharedMesh].Add(goTMP);
                }
            }
        }

        datas = new List<Data>();
        foreach (var key in dict.Keys)
        {
            Data d = new Data() { mesh = key, list = new RenderDATA[dict[key].Count] };
            datas.Add(d);
            // Without stored data, only existing RenderOnDistance components are linked, and a
            // distance of 0 is raised to 100. Objects without the component keep a null Rod.
            if (wtj == null || wtj.dataSave == null)
            {
                for (int i = 0; i < dict[key].Count; i++)
                {
                    d.list[i] = new RenderDATA();

                    d.list[i].go = dict[key][i];
                    d.list[i].mr = d.list[i].go.GetComponent<MeshRenderer>();
                    d.list[i].pos = d.list[i].go.transform.position;
                    d.list[i].Rod = d.list[i].go.GetComponent<RenderOnDistance>();

                    if (d.list[i].Rod != null)
                    {
                        if (d.list[i].Rod.Dist == 0)
                        {
                            d.list[i].Rod.Dist = 100;                            
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < dict[key].Count; i++)
                {
                    d.list[i] = new RenderDATA();

                    d.list[i].go = dict[key][i];
                    d.list[i].mr = d.list[i].go.GetComponent<MeshRenderer>();
                    d.list[i].pos = d.list[i].go.transform.position;
                    d.list[i].Rod = d.list[i].go.GetComponent<RenderOnDistance>();

                    // With stored data, every object gets a RenderOnDistance and takes the
                    // distance of the entry whose nameMesh equals the mesh name. An unknown name
                    // is only logged and leaves the current distance unchanged.
                    if (d.list[i].Rod == null)
                    {
                        d.list[i].Rod = d.list[i].go.AddComponent<RenderOnDistance>();
                    }
                    bool byWTJ = false;
                    for (int j = wtj.dataSave.Count - 1; j >= 0; j--)
                    {
                        if (wtj.dataSave[j].nameMesh == d.mesh.name)
                        {
                            d.list[i].Rod.Dist = wtj.dataSave[j].dist;
                            byWTJ = true;
                            break;
                        }
                    }
                    if (!byWTJ)
                    {
                        Debug.Log("Name mesh=" + d.mesh.name + " not exist");
                    }
                }
            }
        }
        // count mirrors the array length for AcceptChange, and groups with no objects are dropped.
        for (int i = datas.Count - 1; i >= 0; i--)
        {
            datas[i].count = datas[i].list.Length;
            if (datas[i].count == 0)
            {
                datas.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Turns every MeshRenderer under GO back on, inactive children included.
    /// </summary>
    public void EnableAllMeshRenderer()
    {
        MeshRenderer[] mrs = GO.GetComponentsInChildren<MeshRenderer>(true);
        for (int i = mrs.Length - 1; i >= 0; i--)
        {
            mrs[i].enabled = true;
        }
    }
}
