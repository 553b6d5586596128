/*
 * Calls Spawn on each configured spawner in array order, one per frame, starting from Awake.
 */
using System.Collections;
using UnityEngine;

namespace PrilaVan
{
    public class SpawnerForManyObjects : MonoBehaviour
    {
        [SerializeField]
        private OrderedSpawer[] m_Spawners;
        private void Awake()
        {
            StartCoroutine(GoSpaners());
        }

        IEnumerator GoSpaners()
        {
            for (int i = 0; i < m_Spawners.Length; i++)
            {
                // The wait comes before each call, so even the first spawn happens a frame after
                // Awake.
                yield return null; //Останавливаем на кадр
                m_Spawners[i].Spawn();
            }
        }
    }
}
