using UnityEngine;

public class Crosshair : MonoBehaviour
{
    public GameObject Target;    // Used to overwrite the mouse position if necessary

    private void Start()
    {
    }

    // Sets target to override the mouse position
    public void SetTarget(GameObject trg)
    {
        Target = trg;
    }

    // Disables the override
    public void DisableTarget()
    {
        Target = null;
    }
}
