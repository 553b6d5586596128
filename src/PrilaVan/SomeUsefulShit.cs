/*
 * Declares an empty component in the PrilaVan namespace.
 */
namespace PrilaVan
{
	using UnityEngine;

	public class SomeUsefulShit : MonoBehaviour 
	{

	}
}
