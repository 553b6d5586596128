/*
 * Empty MonoBehaviour component with no fields or behavior of its own.
 */
using UnityEngine;

public class ManagerVisualEffects : MonoBehaviour 
{

}
