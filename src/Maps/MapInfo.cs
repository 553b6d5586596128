/*
 * What every map object needs for one frame: the player's position, the view's rotation, the
 * priority an icon must exceed to be shown and the scale from the world to the minimap.
 * Direction gives an object's offset from the player on the ground (x, z) in world units, so its
 * length is the distance that MaxDist is checked against. GetStation turns that offset into the
 * icon's place on the minimap: the minimap is turned with the view (straight ahead is up), scaled
 * by the ratio (minimap units per world unit) and kept inside the minimap, a circle or a square
 * of half-size sizeMiniMap, so a far icon waits at the edge in its direction.
 */
using UnityEngine;

namespace Maps
{
    public struct MapInfo
    {
        private readonly TypeMiniMap m_Type;
        private readonly int m_DisablePriority;
        private readonly Vector3 m_PlayerPosition;
        private readonly float m_ViewYaw;
        private readonly float m_Ratio;
        private readonly float m_SizeMiniMap;

        public MapInfo(TypeMiniMap type, int disablePriority, Vector3 playerPosition, Quaternion viewRotation, float ratio, float sizeMiniMap)
        {
            m_Type = type;
            m_DisablePriority = disablePriority;
            m_PlayerPosition = playerPosition;
            m_ViewYaw = viewRotation.eulerAngles.y;
            m_Ratio = ratio;
            m_SizeMiniMap = sizeMiniMap;
        }

        /// <summary>
        /// Иконки с приоритетом не выше этого не показываются
        /// </summary>
        public int DisablePriority
        {
            get { return m_DisablePriority; }
        }

        /// <summary>
        /// Смещение объекта от игрока по земле (x, z), в метрах
        /// </summary>
        public Vector2 Direction(Vector3 position)
        {
            return new Vector2(position.x - m_PlayerPosition.x, position.z - m_PlayerPosition.z);
        }

        /// <summary>
        /// Положение и поворот иконки на миникарте для смещения dir
        /// </summary>
        public void GetStation(Vector2 dir, out Vector2 position, out Quaternion rotation)
        {
            float rad = m_ViewYaw * Mathf.Deg2Rad;
            float cos = Mathf.Cos(rad);
            float sin = Mathf.Sin(rad);
            // Поворот на угол взгляда: направление взгляда смотрит вверх
            Vector2 local = new Vector2(dir.x * cos - dir.y * sin, dir.x * sin + dir.y * cos) * m_Ratio;

            if (m_Type == TypeMiniMap.Circle)
            {
                float length = local.magnitude;
                if (length > m_SizeMiniMap && length > 0f)
                    local *= m_SizeMiniMap / length;
            }
            else
            {
                local.x = Mathf.Clamp(local.x, -m_SizeMiniMap, m_SizeMiniMap);
                local.y = Mathf.Clamp(local.y, -m_SizeMiniMap, m_SizeMiniMap);
            }

            position = local;
            // Иконки стоят прямо: сама миникарта не вращается, поворачивается только стрелка игрока
            rotation = Quaternion.identity;
        }
    }
}
