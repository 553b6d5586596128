/*
 * Holds the health bar and aim panel that ControllerTargetInfo feeds, and toggles its own
 * GameObject only when the state changes.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class UITargetInfo : MonoBehaviour
{
    public UITargetInfoBar InfoBar;
    public UIAimPanel AimBar;

    public bool Active
    {
        get { return gameObject.activeSelf; }
        set
        {
            if (gameObject.activeSelf != value)
                gameObject.SetActive(value);
        }
    }

}
