/*
 * Moves the children of every lane after the first under the first lane, appending the source
 * lane's name to each child's name; an empty array does nothing.
 */
using UnityEngine;

public class CombineLanes : MonoBehaviour
{
	public Transform[] Lanes;

	public void Combine()
	{
		if (Lanes.Length != 0)
		{
			Transform parent = Lanes[0];
			for (int i = 1; i < Lanes.Length; i++)
			{
				Transform transform = Lanes[i];
				Debug.Log(transform.childCount);
				// Children are taken from the last index down because each reparented child leaves
				// this transform's child list.
				for (int num = transform.childCount - 1; num >= 0; num--)
				{
					Debug.Log("AA");
					Object obj = transform.GetChild(num).gameObject;
					obj.name = obj.name + "_" + transform.gameObject.name;
					transform.GetChild(num).SetParent(parent);
				}
			}
		}
	}

	public void CatchEndsLane()
	{
	}
}
