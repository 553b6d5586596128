/*
 * Component with an empty Awake; attaching it adds no behaviour.
 */
using UnityEngine;

public class DataCommonController : MonoBehaviour {

	void Awake () {
		
	}
	
}
