/*
 * Scene UI holder. Static properties expose the canvas, scaler, roots, main panel and UI camera,
 * and return null whenever Can is false. Start initialises the game and pause panels. OnMenu saves
 * player data before loading the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoSingleton<GameMenu>
{
    [SerializeField] private UIGamePanel GamePanel;
    [SerializeField] private UIPausePanel PausePanel;
   
    [SerializeField] private RectTransform m_CanvasRoot;
    [SerializeField] private Canvas m_Canvas;
    [SerializeField] private CanvasScaler m_CanvasScaler;
    
    [SerializeField] private RectTransform m_MiscRoot;
    [SerializeField] private GameObject m_MainPanel;

    private Camera m_UICamera;


    public static Camera UICamera => Can ? m_I.m_UICamera : null;
    public static CanvasScaler Scaler => Can ? m_I.m_CanvasScaler : null;
    public static Canvas Canvas => Can ? m_I.m_Canvas : null;
    public static RectTransform CanvasRoot => Can ? m_I.m_CanvasRoot : null;
    public static RectTransform MiscRoot => Can ? m_I.m_MiscRoot : null;
    public static GameObject MainPanel => Can ? m_I.m_MainPanel : null;

    protected override void OnAwake()
    {
        // This reads through the static Canvas property, not m_Canvas, so it depends on Can
        // already being true when OnAwake runs.
        m_UICamera = Canvas.worldCamera;
    }

    private void Start()
    {
        GamePanel.Init();
        PausePanel.Init();
    }

    public void OnMenu()
    {
        // Player data is saved before the scene load begins.
        StaticData.SavePlayerData();
        SceneLoadAnalytics.SceneLoad(Scenes.Menu);
    }
}
