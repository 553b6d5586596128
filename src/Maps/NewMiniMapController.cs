/*
 * The minimap's camera: while shown it keeps over the player, at its own height, turned with the
 * view's yaw, since the minimap shows straight ahead as up (MapInfo places the icons the same way).
 * Show switches the camera together with this component, so enabled tells whether it is shown.
 */
using UnityEngine;

namespace Maps
{
    public class NewMiniMapController : MonoBehaviour
    {
        [SerializeField]
        private Camera              m_MiniMapCamera;

        public void Show(bool state)
        {
            enabled = state;
            if (m_MiniMapCamera != null)
            {
                m_MiniMapCamera.enabled = state;
            }
        }

        private void LateUpdate()
        {
            Transform target = Player.CurrentObjectPlayerControl;
            if (m_MiniMapCamera == null || target == null)
                return;

            Transform cam = m_MiniMapCamera.transform;
            cam.position = new Vector3(target.position.x, cam.position.y, target.position.z);
            float yaw = CameraUtillity.GetMainCamera().transform.eulerAngles.y;
            cam.rotation = Quaternion.Euler(90f, yaw, 0f);
        }
    }
}
