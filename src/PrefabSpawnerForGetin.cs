/*
 * Spawns the prefab as a child at Awake and, when it carries a VehicleInfo, passes that vehicle to
 * the sibling GetIn component; GetCar returns it.
 */
using UnityEngine;
using PrilaVan;

public class PrefabSpawnerForGetin : MonoBehaviour
{
    [SerializeField]
    GameObject m_Prefab;

	private VehicleInfo m_Car;

    private void Awake()
    {
        GameObject go = Instantiate(m_Prefab, transform.position, transform.rotation);

        go.transform.SetParent(transform);

        m_Car = go.GetComponent<VehicleInfo>();

        if (m_Car != null)
        {
            GetComponent<GetIn>().SetTarget(m_Car);
        }
    }

	public VehicleInfo GetCar()
	{
		return m_Car;
	}
}
