/*
 * Holds an inspector-set reference transform and CoverBase array, with no logic.
 */
using UnityEngine;

public class CoverAngle : MonoBehaviour
{
    public Transform Me;
    public CoverBase[] Covers;
}
