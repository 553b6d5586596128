/*
 * Singleton overlay that turns on the tutorial objects of a chosen type and moves an animated
 * finger over a world transform. Blocking entries pause the game, blur the main camera and ignore
 * the close button until a timer runs Unblock. Closing turns every entry off, unpauses, unblurs
 * and raises ClickInTutor. Start turns camera pixels into canvas units, and FingerFollow uses this
 * every frame while a finger target is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SplashTutorial : MonoSingleton<SplashTutorial> {
    [SerializeField] private UIPointerDownUpElements m_CloseButton;
    [SerializeField] private GameObject m_Background;
    [SerializeField] private TutorialObject[] m_Tutorials;
    [SerializeField] private RectTransform m_AnimatedFinger;
    [SerializeField] private Text m_FingerText;

    public event Action ClickInTutor;

    public enum TutorialType {
        Moving,
        Shoot
    }

    private GameObject m_GO;
    private RectTransform m_TextRectTransform;
    private bool m_Block = false;
    [SerializeField] private float m_DefaultBlockTime = 1.0f;
    /// <summary>
    /// Tells which side the finger text is on; it must match the text's starting anchored x,
    /// because FingerFollow only flips that x.
    /// </summary>
    private bool m_TextOnLeft;
    private Vector2 m_BaseScreenSize;
    private Vector2 m_CurrentScreenSize;
    private Vector2 m_RatioResolutions;
    private float m_BaseRatio;
    private float m_CurrentRatio;
    private float m_HalfWidth;
    private Transform m_FingerTarget;
    private Camera m_CameraForFinger;
    public Transform target;

    /// <summary>
    /// Every entry is turned off first, then each entry whose type matches is turned on. Each
    /// matching blocking entry adds its own unblock timer and pauses the game again.
    /// </summary>
    public void SetTutorial(TutorialType type, float time = -1) {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        for (int i = 0; i < m_Tutorials.Length; i++) {
            if (m_Tutorials[i].Object != null)
                m_Tutorials[i].Object.SetActive(false);
            if (type != m_Tutorials[i].Type)
                continue;
            if (m_Tutorials[i].Object != null)
                m_Tutorials[i].Object.SetActive(true);
            if (m_Tutorials[i].Blocking) {
                m_Block = true;
                // A negative time, which is the default of -1, falls back to m_DefaultBlockTime,
                // so SetTutorial(type) blocks for 1.0 unless the inspector value is changed.
                TimerController.StaticAddTimer(time >= 0 ? time : m_DefaultBlockTime, Unblock, true);
                GameController.Pause(true);
                CameraUtillity.MainBlur(true);
            }
        }
    }

    /// <summary>
    /// m_Block is not cleared and this component's own object stays active; only the tutorial
    /// entries are turned off.
    /// </summary>
    public void CloseTutorial() {
        for (int i = 0; i < m_Tutorials.Length; i++) {
            if (m_Tutorials[i].Object != null)
                m_Tutorials[i].Object.SetActive(false);
        }
        GameController.Pause(false);
        CameraUtillity.MainBlur(false);
    }

    public void SetFingerTarget(Transform target) {
        m_AnimatedFinger.gameObject.SetActive(true);
        // The camera is read here, so a main camera set up later is not used until the next
        // SetFingerTarget call.
        m_CameraForFinger = Camera.main;
        m_FingerTarget = target;
    }

    public void SetFingerText(string text) {
        m_FingerText.text = text;
    }

    public void HideFinger() {
        m_AnimatedFinger.gameObject.SetActive(false);
        m_FingerTarget = null;
        m_FingerText.text = string.Empty;
    }

    private void Update() {
        if (m_FingerTarget == null) return;
        FingerFollow();
    }

    private void FingerFollow() {
        Vector3 screenPos = m_CameraForFinger.WorldToScreenPoint(m_FingerTarget.position);
        // A negative z means the target is behind the camera. The finger is hidden, but its
        // position is still updated below.
        if (screenPos.z < 0f) {
            if (m_AnimatedFinger.gameObject.activeSelf)
                m_AnimatedFinger.gameObject.SetActive(false);
        }
        else {
            if (!m_AnimatedFinger.gameObject.activeSelf)
                m_AnimatedFinger.gameObject.SetActive(true);
        }
        // Pixels become canvas units, and y is shifted down by the base height. For a 1920x1080
        // reference and a 1280x720 camera, both ratios are 1.5, so the point (640, 360) becomes
        // (960, -540).
        screenPos.x *= m_RatioResolutions.x;
        screenPos.y = screenPos.y * m_RatioResolutions.y - m_BaseScreenSize.y;
        // When the finger crosses the middle of the canvas, the text's x is mirrored so the text
        // sits on the half away from the finger.
        if ((screenPos.x < m_HalfWidth && m_TextOnLeft) || (screenPos.x >= m_HalfWidth && !m_TextOnLeft)) {
            m_TextOnLeft = screenPos.x >= m_HalfWidth;
            Vector2 pos = m_TextRectTransform.anchoredPosition;
            pos.x *= -1;
            m_TextRectTransform.anchoredPosition = pos;
        }
        m_AnimatedFinger.anchoredPosition = screenPos;
    }

    protected override void OnAwake() {
        m_GO = gameObject;
        m_CloseButton.Callback += OnClickClose;
        // The finger text must sit on a RectTransform, or this cast throws.
        m_TextRectTransform = (RectTransform)m_FingerText.transform;
        // Closing at wake also unpauses the game and turns off the blur, so the scene starts
        // without the overlay.
        CloseTutorial();
        HideFinger();
    }

    private void Start() {
        m_BaseScreenSize = GameMenu.Scaler.referenceResolution;
        m_BaseRatio = m_BaseScreenSize.x / m_BaseScreenSize.y;
        m_CurrentScreenSize.x = Camera.main.pixelWidth;
        m_CurrentScreenSize.y = Camera.main.pixelHeight;
        m_CurrentRatio = m_CurrentScreenSize.x / m_CurrentScreenSize.y;
        // The base width is stretched to the camera's aspect: a 1920x1080 reference on a 2400x1080
        // camera gives a width of 2400 and a half width of 1200.
        m_BaseScreenSize.x *= m_CurrentRatio / m_BaseRatio;
        m_HalfWidth = m_BaseScreenSize.x / 2;
        m_RatioResolutions.x = m_BaseScreenSize.x / m_CurrentScreenSize.x;
        m_RatioResolutions.y = m_BaseScreenSize.y / m_CurrentScreenSize.y;
    }

    private void Unblock() {
        m_Block = false;
    }

    private void OnClickClose(int id, bool state) {
        // Only a callback whose state is false closes the tutorial, and only after any blocking
        // time is over.
        if (state || m_Block)
            return;
        CloseTutorial();
        if (ClickInTutor != null)
            ClickInTutor();
    }

    /// <summary>
    /// Editor helper that points the finger at the public target field.
    /// </summary>
    [ContextMenu("set finger target")]
    private void test() {
        SetFingerTarget(target);
    }

    [Serializable]
    private class TutorialObject {
        public TutorialType Type;
        public GameObject Object;
        public bool Blocking;
    }
}
