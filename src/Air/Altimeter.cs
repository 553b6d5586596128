/*
 * Reports altitude as the transform's world y, and height as the distance straight down to the
 * nearest collider; both read 0 before Init.
 */
using UnityEngine;

namespace Air
{
    public class Altimeter
    {
        private Transform m_Tr;
        private bool IsInited { get { return m_Tr != null; } }

		public void Init(Transform tr)
        {
            m_Tr = tr;
        }

        public float Altitude
        {
            get
            {
                if (!IsInited)
                {
                    return 0f;
                }
                return m_Tr.position.y;
            }
        }

        public float Height
        {
            get
            {
                if (!IsInited)
                {
                    return 0f;
                }

                Vector3 position = m_Tr.position;
                RaycastHit hitInfo;
                // A missed ray, such as when flying more than 200 units above ground, reports 0,
                // the same as resting on a surface.
                if (Physics.Raycast(position, Vector3.down, out hitInfo, 200f))
                {
                    return (position.y - hitInfo.point.y);
                }
                return 0f;
            }
        }
    }
}
