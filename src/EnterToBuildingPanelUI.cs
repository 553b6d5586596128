/*
 * Empty subclass of IPanelElementUI that gives the building entry panel its own type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EnterToBuildingPanelUI : IPanelElementUI
{

}
