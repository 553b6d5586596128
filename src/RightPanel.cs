/*
 * Switches between side panels: SetPanel shows only the panel at the given index and tints its
 * button half-transparent black, while -1 hides them all and tints the map button instead.
 * Enabling the object always returns to -1.
 */
using UnityEngine;
using UnityEngine.UI;
using IoCPlusPlus;

public class RightPanel : MonoBehaviour
{

    public GameObject[] Panels;
    public Image[] PanelButtons;
    public Image MapButton;
    public GameObject SettingsPanel;

    Color clrActive = new Color(0, 0, 0, 0.5f);
    Color clrInactive = new Color(0, 0, 0, 0);

    void Awake()
    {

    }

    void OnEnable()
    {
        SetPanel(-1);
    }

    void OnDisable()
    {

    }

    public void SetPanel(int type)
    {
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].SetActive(i == type);
            // PanelButtons must have at least as many entries as Panels; a null entry just skips
            // the tint.
            if (PanelButtons[i] != null)
            {
                PanelButtons[i].color = (i == type) ? clrActive : clrInactive;
            }
        }
        MapButton.color = (type == -1) ? clrActive : clrInactive;
    }
    /// <summary>
    /// Открывает и закрывает панель настроек
    /// </summary>
    /// <param name="active"></param>
    public void OpenOrCloseSettings(bool active) 
    {
        SettingsPanel.SetActive(active);
    }
}
