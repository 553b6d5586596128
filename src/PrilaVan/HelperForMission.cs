/*
 * Shows the string as a screen message when state is true; otherwise, including by default, hides
 * it.
 */
using UnityEngine;

namespace PrilaVan
{
    public class HelperForMission
    {
        public static void ShowTooltip(bool state = false, string str = null)
        {
            if (state)
            {
                ScreenMessage.Show(str);
            }
            else
            {
                ScreenMessage.Hide();
            }
        }
    }
}
