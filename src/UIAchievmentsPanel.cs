/*
 * Declares a MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievmentsPanel : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
