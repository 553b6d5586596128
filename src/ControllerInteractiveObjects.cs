/*
 * Exposes the most recently awakened instance as I. Active forwards its flag to GarageController.I
 * when one exists, and SetActiveQuest switches on every object in InteractiveObjs.
 */
using UnityEngine;

public class ControllerInteractiveObjects : MonoBehaviour
{
    public static ControllerInteractiveObjects I;
    [SerializeField] GameObject[] InteractiveObjs;
    void Awake()
    {
        I = this;
    }

    public void Active(bool state)
    {
        if (GarageController.I != null)
        {
            GarageController.I.Active(state);
        }
    }

    public void SetActiveQuest()
    {
        for (int i = 0; i < InteractiveObjs.Length; i++)
        {
            InteractiveObjs[i].SetActive(true);
        }
    }
}
