/*
 * The minimap on the game HUD: its button (a tap opens the big map, see UIGamePanel), the root
 * that MapObjectController puts the minimap icons under and the player's arrow in its centre.
 */
using UnityEngine;

public class UIMiniMap : MonoBehaviour
{
    public UIPointerDownUpElements Button;
    public RectTransform MinimapIconsRoot;
    public Transform PlayerMinimapArrow;

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }
}
