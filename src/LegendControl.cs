/*
 * Slides a legend panel between two anchored positions when its wrap button is clicked, swapping
 * the button sprite to match. currenPanelState (0 or 1) indexes both positions and
 * LegendButtonSprites, and Update moves currentRect until it reaches the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class LegendControl : MonoBehaviour {

    [SerializeField]
    private Button WrapButton;
    [SerializeField]
    private bool m_BeginActive = true;

    private int currenPanelState;
    private bool isMove;
    public Sprite[] LegendButtonSprites;
    public RectTransform currentRect;
    public Vector3[] positions = {new Vector3(131f, -80f, 0), new Vector3(-131f, -80f, 0)};
    float speed = 20f;

    void Awake() 
    {
        if (WrapButton == null)
        {
            WrapButton = GetComponent<Button>();
        }

        if (WrapButton != null)
        {
            WrapButton.onClick.AddListener(OnClickButton);
        } else {
            // Without a button the panel is hidden and Start skips its setup.
            currentRect.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        if (WrapButton != null)
        {
            if (m_BeginActive)
            {
                // SetPanel toggles from 0 to 1, so a panel that begins active animates toward
                // positions[1]; DisablePanel snaps to positions[0] with no motion.
                SetPanel();
            } else {
                DisablePanel();
            }
        }
    }

    void Update()
    {
        if(isMove)
        {
            if(currenPanelState == 1)
            {
                // Moves a fixed 20 units each frame regardless of frame time, then snaps to the
                // exact target once x passes it.
                currentRect.Translate(speed, 0, 0);
                if(currentRect.anchoredPosition.x >= positions[currenPanelState].x)
                {
                    currentRect.anchoredPosition = positions[currenPanelState];
                    isMove = false;
                }
            } else {
                currentRect.Translate(-speed, 0, 0);
                if(currentRect.anchoredPosition.x <= positions[currenPanelState].x)
                {
                    currentRect.anchoredPosition = positions[currenPanelState];
                    isMove = false;
                }
            }
        }
    }

    private void OnClickButton()
    {
        SetPanel();
    }

    public void SetPanel()
    {
        // LegendButtonSprites needs at least two entries.
        currenPanelState = (currenPanelState == 0) ? 1 : 0;
        WrapButton.image.sprite = LegendButtonSprites[currenPanelState];
        
        isMove = true;
    }

    public void DisablePanel()
    {
        currentRect.anchoredPosition = positions[0];
        currenPanelState = 0;
        WrapButton.image.sprite = LegendButtonSprites[currenPanelState];
        
        isMove = false;
    }
}
