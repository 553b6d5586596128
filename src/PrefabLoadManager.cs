/*
 * Component whose Start and Update methods are empty, so it has no effect.
 */
using UnityEngine;

public class PrefabLoadManager : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
