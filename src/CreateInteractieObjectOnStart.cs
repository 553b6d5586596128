/*
 * Spawns each configured prefab at every stored position and Euler rotation when the scene starts,
 * then destroys its own GameObject. Entries without a prefab are skipped.
 */
using UnityEngine;

public class CreateInteractieObjectOnStart : MonoBehaviour
{
    [System.Serializable]
    public class IntercativeObj
    {
        public GameObject Obj;

        /// <summary>
        /// Hidden in the Inspector. rot holds Euler angles, converted with Quaternion.Euler.
        /// </summary>
        [HideInInspector]
        public TFInfo[] Positions;

        [System.Serializable]
        public class TFInfo
        {
            public Vector3 pos;
            public Vector3 rot;
        }
    }

    public IntercativeObj[] Objs;

    private void Start()
    {
        for (int j = 0; j < Objs.Length; j++)
        {
            IntercativeObj obj = Objs[j];
            if (obj.Obj == null)
            {
                continue;
            }

            for (int i = 0; i < obj.Positions.Length; i++)
            {
                Instantiate(obj.Obj, obj.Positions[i].pos, Quaternion.Euler(obj.Positions[i].rot));
            }
        }

        Destroy(gameObject, 0);
    }
}
