/*
 * Settings and live state for one map icon, shared by reference between the scene object that owns
 * it and its MapObject.
 */
using UnityEngine;

namespace Maps
{
    [System.Serializable]
    public class MapObjectInfo
    {
        public bool StaticPos;
        public bool StaticRot;
        [SerializeField]
        private PriorityMapIcon m_StaticPriority;
        [SerializeField]
        private int m_Priority = -1;
        public Sprite Sprite;
        public Color[] SwapColor;
        public ImageAnimation AnimationImage;
        public float SpeedAnimation;
        public bool AnimationMapScaleable;
        public bool AnimationPulsing;
        public Vector2 SizeChange;
        public float MaxDist = 100;
        public bool Visible = true;
        public Vector3 Pos { get; set; }
        public Quaternion Rot { get; set; }
        public int Priority
        {
            get
            {
                // A non-negative m_Priority overrides the enum. At -1 the PriorityMapIcon value is
                // returned; after setting Priority to 5, it returns 5.
                return m_Priority > -1 ? m_Priority : (int)m_StaticPriority;
            }
            set { m_Priority = value; }
        }
        /// <summary>
        /// A negative or infinite MaxDist removes the distance limit, but only while Visible is
        /// true.
        /// </summary>
        public bool IsAlwaysVisible { get { return (MaxDist < 0 || MaxDist == float.PositiveInfinity) && Visible; } }
    }
}
