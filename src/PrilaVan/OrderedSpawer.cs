using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Спавнер, который создаёт свой префаб по команде (SpawnerForManyObjects вызывает их по очереди, по одному за кадр)
    /// </summary>
    public class OrderedSpawer : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_Prefab;

        private GameObject m_Object;

        public void Spawn()
        {
            if (m_Object != null || m_Prefab == null)
            {
                return;
            }
            m_Object = Instantiate(m_Prefab, transform.position, transform.rotation, transform);
        }
    }
}
