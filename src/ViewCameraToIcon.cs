/*
 * Moves the map camera over an active icon on the X and Z axes, keeps the camera's height, then
 * zooms the map.
 */
using UnityEngine;
using Maps;

public class ViewCameraToIcon : MonoBehaviour
{
    public Transform ViewCamera;
    public Transform Icon;
    public void ClickToIcon()
    {
        if (ViewCamera != null && Icon!=null && Icon.gameObject != null && Icon.gameObject.activeInHierarchy)
        {
            ViewCamera.position = new Vector3(Icon.position.x, ViewCamera.position.y, Icon.position.z);
            NewMapController.SizeToZoomed();
        }
    }
}
