/*
 * Holds Inspector-assigned references for one bonus slot: pointer info, icon, overlays, count,
 * timer and Soon marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusUIElement : MonoBehaviour
{
    public UIButtonInfoBase[] PointersInfo;
    public Image Icon;
    public Image Block;
    public Image Frame;
    public Text Count;
    public Text Timer;
    public GameObject Soon;
}
