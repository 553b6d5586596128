/*
 * UI icon of one map object on the minimap (the "IconMiniMap" prefab). MapObject places it in
 * minimap units under the minimap's icon root and shows or hides it. A higher priority draws it
 * above the icons of lower priority, SetSize changes its size by the given amount from the
 * prefab's size, and Transparency sets the image's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Maps
{
    public class MiniMapIcon : MonoBehaviour
    {
        [SerializeField]
        private RectTransform           m_Rect;
        public Image                    Icon;
        public AnimationsInCanvas       AnimControl;

        private Vector2                 m_DefaultSize;
        private bool                    m_IsInit;
        private int                     m_Priority;

        private RectTransform Rect
        {
            get
            {
                if (m_Rect == null)
                    m_Rect = transform as RectTransform;
                if (!m_IsInit)
                {
                    m_IsInit = true;
                    m_DefaultSize = m_Rect.sizeDelta;
                }
                return m_Rect;
            }
        }

        public bool ActiveSelf
        {
            get { return gameObject.activeSelf; }
        }

        public void Init(RectTransform parent)
        {
            Rect.SetParent(parent, false);
            Rect.localScale = TransUtil.V3One;
            SetDefault();
        }

        public void SetDefault()
        {
            Rect.localRotation = TransUtil.RotZero;
            Rect.sizeDelta = m_DefaultSize;
            Transparency(1f);
        }

        public void Active(bool state)
        {
            gameObject.SetActive(state);
        }

        /// <summary>
        /// Размер иконки: размер префаба плюс size
        /// </summary>
        public void SetSize(Vector2 size)
        {
            Rect.sizeDelta = m_DefaultSize + size;
        }

        public void Transparency(float alpha)
        {
            if (Icon == null)
                return;
            Color color = Icon.color;
            color.a = alpha;
            Icon.color = color;
        }

        /// <summary>
        /// Ставит иконку среди соседей после всех иконок с приоритетом не выше своего
        /// </summary>
        public void SetPriority(int priority)
        {
            m_Priority = priority;
            Transform parent = Rect.parent;
            if (parent == null)
                return;

            int index = 0;
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child == Rect)
                    continue;
                MiniMapIcon other = child.GetComponent<MiniMapIcon>();
                if (other != null && other.m_Priority <= priority)
                    index++;
            }
            Rect.SetSiblingIndex(index);
        }

        public void SetPosition(Vector2 position, Quaternion rotation)
        {
            Rect.anchoredPosition = position;
            Rect.localRotation = rotation;
        }
    }
}
