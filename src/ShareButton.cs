/*
 * Deactivates its own object on Awake, which hides the share button from the start.
 */
using UnityEngine;
using Obfuscator.Attribute;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour
{
    void Awake()
    {
        this.gameObject.SetActive(false);
    }

    [DoNotRename]
	public void DoAction()
    {
        
    }
}
