/*
 * Holds a single Transform reference, TF, with no behaviour.
 */
using UnityEngine;

public class IgnoreObjectInfo {
	public Transform TF;
}
