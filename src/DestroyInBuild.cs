/*
 * Destroys its GameObject as soon as it awakes.
 */
using UnityEngine;

public class DestroyInBuild : MonoBehaviour
{
    void Awake()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }
}
