/*
 * Holds Inspector-assigned references for one loot entry: pointer info, icon and cost display.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusUILoot : MonoBehaviour
{
    public UIButtonInfoBase PointersInfo;
    public Image Icon;
    public GameObject CostPanel;
    public Text Cost;
}
