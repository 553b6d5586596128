/*
 * Defines a component whose Print helper logs a label followed by space-separated float values as
 * an error entry.
 */
using UnityEngine;

namespace MasterAI
{
public class testnetwork : MonoBehaviour
{
	private void Print(string begin, float[] array)
	{
		string str = begin;
		
		for (int i = 0; i < array.Length; i++)
			str += array[i] + " ";

		Debug.LogError(str);
	}

	// Use this for initialization
	void Start () {

	}
}
}
