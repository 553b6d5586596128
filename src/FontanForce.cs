/*
 * Start and FixedUpdate have empty bodies, so the component does nothing while attached.
 */
using UnityEngine;

public class FontanForce : MonoBehaviour
{
    void Start()
    {

    }

    void FixedUpdate()
    {

    }
}
