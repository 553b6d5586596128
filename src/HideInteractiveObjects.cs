using UnityEngine;

public class HideInteractiveObjects : MonoBehaviour
{
    public static HideInteractiveObjects I = null;

    public static bool Can
    {
        get
        {
            return I != null && I.gameObject != null;
        }
    }

    void Awake()
    {
        I = this;
    }
	
	public void HideObjs(bool state)
    {
    }
}
