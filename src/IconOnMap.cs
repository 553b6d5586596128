/*
 * Wraps one instantiated "IconMiniMap" prefab as a UI icon. Init must be called first to create
 * the instance and set its sprite; the other members then move, rotate, reparent, show or hide
 * that instance.
 */
using UnityEngine;
using UnityEngine.UI;
public class IconOnMap
{
    RectTransform Icon;
    private GameObject thisGO;
    public void Show()
    {
        // Checking activeSelf first skips redundant SetActive calls.
        if (!thisGO.activeSelf) thisGO.SetActive(true);
    }
    public void Hide()
    {
        if (thisGO.activeSelf) thisGO.SetActive(false);
    }
    public GameObject GetGO()
    {
        return thisGO;
    }
    public void SetParent(RectTransform parent) {
        Icon.SetParent(parent);
        // Scale is reset to one because reparenting keeps the world scale and would otherwise
        // leave an altered localScale under the new parent.
        Icon.localScale = Vector3.one;
    }
    public Vector3 Position
    {
        get
        {
            return Icon.position;
        }
        set
        {
            Icon.position = value;
        }
    }
    public Vector3 Rotation
    {
        get { return Icon.eulerAngles; }
        set { Icon.eulerAngles = value; }
    }
    public void Init(Sprite sprite)
    {
        thisGO = GameObject.Instantiate(PrefabsData.Get("IconMiniMap"));
        Icon = thisGO.GetComponent<RectTransform>();
        Icon.GetComponent<Image>().sprite = sprite;
    }
}
