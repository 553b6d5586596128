/*
 * Empty component with no behaviour; DisallowMultipleComponent allows at most one per GameObject.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class EditorLaneController : MonoBehaviour {
}
