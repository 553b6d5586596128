/*
 * The big map: an orthographic camera looking down on the world and on the map icons, and the map's
 * UI. Show switches both together with this component, so enabled tells whether the map is open;
 * opening puts the camera over the player at the default size. mapScaleFactor is the camera's size
 * against the default one: the map icons and the player's arrow are scaled by it, so they keep
 * their size on the screen when the map is zoomed. SizeToZoomed zooms in to m_ZoomedSize (when the
 * view is moved to an icon).
 */
using UnityEngine;

namespace Maps
{
    public class NewMapController : MonoSingleton<NewMapController>
    {
        [SerializeField]
        private Camera              m_MapCamera;
        [SerializeField]
        private GameObject          m_MapUI;
        [SerializeField]
        private float               m_DefaultSize = 500f;
        [SerializeField]
        private float               m_ZoomedSize = 150f;

        /// <summary>
        /// Размер камеры карты к размеру по умолчанию
        /// </summary>
        [HideInInspector]
        public float                mapScaleFactor = 1f;

        public static void SizeToZoomed()
        {
            if (Can)
            {
                m_I.SetSize(m_I.m_ZoomedSize);
            }
        }

        public void SetSize(float size)
        {
            if (m_MapCamera != null)
            {
                m_MapCamera.orthographicSize = size;
            }
            mapScaleFactor = m_DefaultSize > 0f ? size / m_DefaultSize : 1f;
        }

        public void Show(bool state)
        {
            enabled = state;
            if (m_MapUI != null)
            {
                m_MapUI.SetActive(state);
            }
            if (m_MapCamera != null)
            {
                m_MapCamera.enabled = state;
                if (state)
                {
                    Transform target = Player.CurrentObjectPlayerControl;
                    if (target != null)
                    {
                        Transform cam = m_MapCamera.transform;
                        cam.position = new Vector3(target.position.x, cam.position.y, target.position.z);
                    }
                }
            }
            if (state)
            {
                SetSize(m_DefaultSize);
            }
        }
    }
}
