/*
 * One tab of a tab bar. A click marks it active, shows its Panel, recolors the image, text and
 * border with the active colors and raises ButtonPressed with itself; ClosePanel reverses this.
 * Init is guarded by the init flag. It caches the Image, applies the colors for the current state
 * and hides Panel, and it runs from Awake or from the first OnClick or ClosePanel, whichever comes
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TabButton : MonoBehaviour, IPointerClickHandler
{
    public TypeTabButton TypeButton;

    [SerializeField]
    private GameObject m_BlockPanel;

    public System.Action<TabButton> ButtonPressed;

    private Image ButtonImage;
    public GameObject Panel;
    public Text Text;
    public Image Border;

    public Color Active;
    public Color Deactive;

    public Color TextActive;
    public Color TextDeactive;

    public Color BorderActive;
    public Color BorderDeactive;

    private bool state;
    private bool init;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Write-only. True shows the blocking overlay and turns off raycastTarget on the button image
    /// so it stops receiving pointer raycasts. The image part is skipped until Init has cached
    /// ButtonImage.
    /// </summary>
    public bool Block
    {
        set
        {
            if (m_BlockPanel)
            {
                m_BlockPanel.SetActive(value);
            }
            if (ButtonImage)
            {
                ButtonImage.raycastTarget = !value;
            }
        }
    }

	public void Init()
    {
        if(!init)
        {
            init = true;
            ButtonImage = GetComponent<Image>();

            ButtonImage.color = state ? Active : Deactive;
            Text.color = state ? TextActive : TextDeactive;
            Border.color = state ? BorderActive : BorderDeactive;

            if(Panel != null)
            {
                Panel.SetActive(false);
            }
        }
    }

    public void OnClick()
    {
        // Clicking an already active tab does nothing.
        if (state)
            return;

        if(!init)
        {
            Init();
        }
	
        // Set before ButtonPressed is raised, so a subscriber that clicks this tab again hits the
        // early return.
        state = true;

        if (Panel != null)
        {
            Panel.SetActive(true);
        }
        
        if (ButtonPressed != null)
        {
            ButtonPressed(this);
        }

        ButtonImage.color = state ? Active : Deactive;
        Text.color = state ? TextActive : TextDeactive;
        Border.color = state ? BorderActive : BorderDeactive;
    }

    public void ClosePanel()
    {
        if (!state)
            return;

        if (!init)
        {
            Init();
        }

        state = false;

        if (Panel != null)
        {
            Panel.SetActive(false);
        }

        ButtonImage.color = state ? Active : Deactive;
        Text.color = state ? TextActive : TextDeactive;
        Border.color = state ? BorderActive : BorderDeactive;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }
}
