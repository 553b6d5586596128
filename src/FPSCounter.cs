/*
 * Shows TimeManager.FPS in a Text every frame; with destroyOnStart set, the object destroys itself
 * in Start, so nothing is shown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour
{
    private Text m_GuiText;
    public bool destroyOnStart = true;
    void Start ()
    {
        m_GuiText = GetComponent<Text>();
        if (destroyOnStart)
        {
            Destroy(gameObject);
            return;
        }
    }
    void Update()
    {
        m_GuiText.text = string.Format("{0} FPS", TimeManager.FPS);
    }
}
