/*
 * Records the box colliders used on each distinct mesh under GO, stores them in a JSON file keyed
 * by mesh name, and rebuilds them on matching objects. The expected order is Save, then SaveToJSON
 * to write the file, and later LoadFromJSON followed by ChangeBoxCollider to apply it. dict keeps
 * its mesh groups between calls until ClearDict.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;

public class ImportBoxCollider : MonoBehaviour {
    private const string RootName = "/_NoInProject_/_help_info_";

    public GameObject GO;
    [System.Serializable]
    public class Coordinat
    {
        public Vector3 center;
        public Vector3 size;
    }

    [System.Serializable]
    public class Data
    {
        public Mesh mesh;
        public Coordinat[] list;
    }

    [System.Serializable]
    public class WrapperToJson
    {
        [System.Serializable]
        public class DataToJSON
        {           
            public string nameMesh;
            public Vector3[] coordCenter;
            public Vector3[] coordSize;
        }
        public List<DataToJSON> dataSave;

        /// <summary>
        /// Flattens datas into one entry per mesh with parallel center and size arrays, so index k
        /// in both arrays describes one collider. Walks the list backwards and skips groups whose
        /// first slot is null.
        /// </summary>
        public void GetDataSave(List<Data> list)
        {
            dataSave = new List<DataToJSON>();
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Data D = list[i];
                if (D.list[0] == null)
                {
                    continue;
                }
                else
                {
                    DataToJSON dtFull = new DataToJSON() { nameMesh = D.mesh.name, coordCenter = new Vector3[D.list.Length], coordSize = new Vector3[D.list.Length] };
                    for (int j = 0; j < D.list.Length; j++)
                    {
                        dtFull.coordCenter[j] = D.list[j].center;
                        dtFull.coordSize[j] = D.list[j].size;
                    }
                    dataSave.Add(dtFull);
                }
            }
        }        
    }

    /// <summary>
    /// ChangeBoxCollider needs dataSave filled by SaveToJSON or LoadFromJSON first.
    /// </summary>
    WrapperToJson wtj = new WrapperToJson();

    Dictionary<Mesh, List<GameObject>> dict = new Dictionary<Mesh, List<GameObject>>();
    public void ClearDict()
    {
        dict.Clear();
    }

    public List<Data> datas;
    /// <summary>
    /// Only the first object found for each shared mesh is recorded. Meshes whose first object has
    /// no box collider are left out of datas.
    /// </summary>
    public void Save()
    {
        MeshFilter[] mfs = GO.GetComponentsInChildren<MeshFilter>(true);
        for (int i = 0; i < mfs.Length; i++)
        {
            if (mfs[i].sharedMesh != null && dict.ContainsKey(mfs[i].sharedMesh) == false)
            {
                dict.Add(mfs[i].sharedMesh, new List<GameObject>() { mfs[i].gameObject });
            }
        }
        
        datas = new List<Data>();
        foreach (var key in dict.Keys)
        {
            BoxCollider[] barr = dict[key][0].gameObject.GetComponents<BoxCollider>();
            if(barr.Length == 0)
            {
                continue;
            }
            Data d = new Data() { mesh = key, list = new Coordinat[barr.Length] };
            for (int i = 0; i < barr.Length; i++)
            {
                d.list[i] = new Coordinat() { size = new Vector3(), center = new Vector3() };
                d.list[i].size = barr[i].size;
                d.list[i].center = barr[i].center;
            }
            
            datas.Add(d);
        }
    }

    public void SaveToJSON()
    {
        // FileMode.Create makes BoxColliderOnGo.txt when it is missing, and its contents are
        // replaced by the new JSON.
        using (FileStream fs = new FileStream(Application.dataPath + RootName + "/BoxColliderOnGo.txt", FileMode.Create))
        {
            wtj.GetDataSave(datas);
            string json = JsonUtility.ToJson(wtj);
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            fs.Write(bytes, 0, bytes.Length);
        }
    }

    public void LoadFromJSON()
    {
        wtj.GetDataSave(datas);
        using (StreamReader reader = new StreamReader(Application.dataPath + RootName + "/BoxColliderOnGo.txt"))
        {
            // Replaces wtj with the file's contents, discarding the list just built from datas.
            wtj = JsonUtility.FromJson<WrapperToJson>(reader.ReadToEnd());
        }
    }

    /// <summary>
    /// Matches every MeshFilter under GO, inactive ones included, against the stored entries by
    /// mesh name, then replaces all of its box colliders with the stored centers and sizes. When
    /// several entries share a name, each match rebuilds the colliders again, so the entry with the
    /// lowest index wins because j counts down.
    /// </summary>
    public void ChangeBoxCollider()
    {
        BoxCollider[] GOle = GO.GetComponents<BoxCollider>();
        MeshFilter[] mfs = GO.GetComponentsInChildren<MeshFilter>(true);
        for (int i = 0; i < mfs.Length; i++)
        {            
            for (int j = wtj.dataSave.Count - 1; j >= 0; j--)
            {
                string nameGo = mfs[i].sharedMesh.name;
                if (nameGo == wtj.dataSave[j].nameMesh)
                {
                    Debug.Log("out of range " + wtj.dataSave[j].coordCenter + " nameMeshWTJ " + wtj.dataSave[j].nameMesh + " nameMeshGO " + mfs[i].sharedMesh.name);

                    WrapperToJson.DataToJSON DTJson = wtj.dataSave[j];

                    BoxCollider[] box_colliders = mfs[i].gameObject.GetComponents<BoxCollider>();

                    for (int k = 0; k < box_colliders.Length; k++)
                    {
                        DestroyImmediate(box_colliders[k]);
                    }

                    for (int k = 0; k < DTJson.coordSize.Length; k++)
                    {
                        var startGO = mfs[i].gameObject.AddComponent<BoxCollider>();
                        startGO.center = DTJson.coordCenter[k];
                        startGO.size = DTJson.coordSize[k];
                    }
                }
            }
        }
    }
}
