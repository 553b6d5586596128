/*
 * MonoBehaviour whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class SOLTAZO_QG_Controller : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
