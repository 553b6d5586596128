/*
 * Instantiates the prefab at this transform as its child in Awake and exposes the instance through
 * GetObject.
 */
using UnityEngine;

namespace PrilaVan
{
	public class SimplePrefabSpawner : MonoBehaviour
	{
		private GameObject go;

		public GameObject GetObject()
		{
			return go;
		}


		[SerializeField]
		GameObject m_Prefab;

		void Awake()
		{
			go = Instantiate(m_Prefab, transform.position, transform.rotation, transform);
		}
	}
}
