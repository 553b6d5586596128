/*
 * Masks the screen around a target RectTransform with four panels (left, right, top and bottom),
 * leaving only the target uncovered. SetTutorialRect shows the panels and lays them out;
 * OffTutorialRect hides their shared parent.
 */
using UnityEngine;

public class UIRestrictedArea : MonoBehaviour
{
    public static UIRestrictedArea I;

    [SerializeField]
    RectTransform left;
    [SerializeField]
    RectTransform right;
    [SerializeField]
    RectTransform top;
    [SerializeField]
    RectTransform bottom; 

    GameObject go;

    private void Awake()
    {
        if(I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
        go = left.parent.gameObject;
        go.SetActive(false);
    }
    Camera cam;
    Canvas canvas;
    private void Start()
    {
        canvas = GameMenu.Canvas;
        cam = Camera.main;
    }
    public void SetTutorialRect(RectTransform rtf)
    {
        go.SetActive(true);

        Vector2 scale = canvas.transform.localScale;
        Vector3[] V = new Vector3[4];
        // GetWorldCorners fills V as bottom-left, top-left, top-right and bottom-right. These
        // values are measured against the camera's pixel size and divided by the canvas scale.
        rtf.GetWorldCorners(V);       

        Vector2 vek;//left
        vek = new Vector2();
        vek.x = 0;
        vek.y = -360;
        left.anchoredPosition = vek;
        vek.x = V[0].x/ scale.x;
        vek.y = 720;
        left.sizeDelta = vek;

        vek.x = 1280;//right
        vek.y = -360;
        right.anchoredPosition = vek;
        vek.x = (cam.pixelWidth - V[3].x)/ scale.x;
        vek.y = 720;
        right.sizeDelta = vek;

        // Top and bottom are centred between the side panels. For example, with scale 1, a
        // 1280-pixel camera and a target spanning x 400 to 600, the left panel is 400 wide, the
        // right 680, and top and bottom sit at x 500 with width 200.
        vek.x = (1280 - right.sizeDelta.x - left.sizeDelta.x) / 2+ left.sizeDelta.x;
        vek.y = 0;
        top.anchoredPosition = vek;
        vek.x = (V[3].x - V[0].x) / scale.x;
        vek.y = (cam.pixelHeight - V[1].y) / scale.y;
        top.sizeDelta = vek;

        vek.x = (1280 - right.sizeDelta.x - left.sizeDelta.x) / 2 + left.sizeDelta.x;
        vek.y = -720;
        bottom.anchoredPosition = vek;
        vek.x = (V[3].x - V[0].x) / scale.x;
        vek.y = V[0].y / scale.y;
        bottom.sizeDelta = vek;
    }

    public void OffTutorialRect()
    {
        go.SetActive(false);
    }
}
