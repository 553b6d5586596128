/*
 * Holds Inspector-assigned references for a bordered bonus panel: its background, four edges, four
 * corners and content area.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusUIContainer : MonoBehaviour
{
    public Image Background;

    public Image LeftBorder;
    public Image UpBorder;
    public Image RightBorder;
    public Image DownBorder;

    public Image ULCorner;
    public Image URConrer;
    public Image DLCorner;
    public Image DRCorner;

    public RectTransform Content;
}
