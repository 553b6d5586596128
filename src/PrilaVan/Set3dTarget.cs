/*
 * Attaches a 3D target arrow loaded from Resources to this object, shows it on enable and hides it
 * when the child life control raises EmptyDeath.
 */
using UnityEngine;
using Maps;
using System;
using Random = UnityEngine.Random;

namespace PrilaVan
{
	public class Set3dTarget : MonoBehaviour
	{
		private GameObject go;

		[SerializeField]
		private bool RandomActive;

		[SerializeField]
		private Vector3 Offset = new Vector3(0, 0, 0);

		[SerializeField]
		private bool ActiveTarget = true;

		private ILifeEvents m_LifeEvents;

		[SerializeField]
		private int procentRandom = 50;

		void Awake()
		{
			m_LifeEvents = GetComponentInChildren<ILifeControl>();
			if (m_LifeEvents != null)
			{
				m_LifeEvents.EmptyDeath += OnDeath;
			}
		}

		void OnEnable()
		{
			if (!go)
			{
				if (ActiveTarget)
				{
					if (RandomActive)
					{
						// Range(0,101) yields 0 to 100, and rolls above procentRandom skip
						// spawning, so 50 gives a 51 in 101 chance; a skipped roll leaves go null
						// and rolls again on the next enable.
						if (Random.Range(0,101) > procentRandom)
						{
							return;
						}
					}
					go = Instantiate(Resources.Load("3DArrowTarget")) as GameObject;

					Transform tr = go.transform;
					tr.SetParent(transform);
					tr.position = transform.position + Offset;
				}
			}
			else if (go)
			{
				go.SetActive(true);
			}
		}

		void OnDeath()
		{
			if (go)
			{
				go.SetActive(false);
			}
		}

		public void SetActiveArrow(bool value)
		{
			if (go)
			{
				go.SetActive(value);
			}
		}

		void OnDestroy()
		{
			if (m_LifeEvents != null)
			{
				m_LifeEvents.EmptyDeath -= OnDeath;
			}
		}

	}
}
