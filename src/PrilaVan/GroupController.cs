/*
 * Keeps one static, process-wide registry of group names, each with a rank.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PrilaVan
{
	public class GroupController
	{
		private static Dictionary<string, int> Groups = new Dictionary<string, int>();

		public static bool RegistrateNewGroup(string group, int rank)
		{
			// A name is added only once; a repeat registration keeps the first rank and returns
			// false.
			if (!Groups.ContainsKey(group)) { 		Groups.Add(group, rank); return true; }
			return false;
		}

		public static List<string> GetGroups()
		{
			List<string> ret = new List<string> ();
			foreach(KeyValuePair<string, int> d in Groups)
			{
				ret.Add (d.Key);
			}
			return ret;
		}
	}
}
