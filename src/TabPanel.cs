/*
 * Marks a panel with the CategoryType it belongs to.
 */
using IoCPlusPlus;
using UnityEngine;

public class TabPanel : MonoBehaviour
{
    public CategoryType PanelType;
}
