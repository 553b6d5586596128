/*
 * Keeps, per object, a rating for each registered group name, raised by IncreaseRating and read by
 * GetRating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace PrilaVan
{
	public class GroupInterestingLevel : MonoBehaviour 
	{

		private Dictionary<string, int> Rating = new Dictionary<string, int>();

		IEnumerator GetGroups()
		{
			// Waiting one frame lets groups registered in other Start methods be copied; names
			// registered later get no entry and read as 0.
			yield return null;
			List<string> groups = PrilaVan.GroupController.GetGroups ();
			for(int i = 0; i < groups.Count; i++)
			{
				Rating.Add (groups [i], 0);
			}
		}

		public void IncreaseRating(string group, int rating)
		{
			if (!Rating.ContainsKey(group))
			{
				return;
			}
			Rating [group] += rating;
		}

		public int GetRating(string group)
		{
			if (!Rating.ContainsKey(group))
			{
				return 0;
			}
			return Rating [group];
		}

		void Start () 
		{
			StartCoroutine (GetGroups ());
		}
	}
}
