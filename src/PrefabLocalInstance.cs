/*
 * A base component whose Set takes a position and a rotation vector; none of its methods changes
 * any state.
 */
using UnityEngine;

public class PrefabLocalInstance : MonoBehaviour
{
    public void Set(Vector3 pos, Vector3 rot)
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
