/*
 * Keeps one tracked object's map and minimap icons in step with its info. The AnimationIcon it
 * creates owns both icon instances, and SetInfo applies sprite, colour, priority, animation and
 * scaling from a MapObjectInfo. Each frame the controller calls ManualUpdate, which follows the
 * target transform, decides visibility and places both icons.
 */
using UnityEngine;

namespace Maps
{
    public class MapObject
    {
        AnimationIcon animationIcon;
        private MapObjectInfo Info;
        private Transform m_Target;
        private float prevAlpha = -1f;
        public MapObject()
        {
            animationIcon = new AnimationIcon();
        }
        public MapObject(MapObjectInfo obj) :this()
        {
            SetInfo(obj);
        }
        public void Reset()
        {
            // The info is cleared and the icons hidden only when both icon objects still exist.
            if (!animationIcon.Check())
            {
                SetInfo(null);
                Show(false);
            }
        }
        public void SetTarget(Transform targ)
        {
            m_Target = targ;
            if (m_Target != null)
                SetTransformInfo(m_Target.position, m_Target.rotation);
        }
        public void SetTransformInfo(Vector3 pos, Quaternion rot)
        {
            // Requires Info to be set. An object built with the parameterless constructor has none
            // until SetInfo.
            Info.Pos = pos;
            Info.Rot = rot;
        }
        public void SetInfo(MapObjectInfo obj)
        {
            this.Info = obj;
            animationIcon.SetDefault();
            bool isnull = obj == null;
            if (!isnull)
            {
                animationIcon.MiniMapIcon.SetSize(obj.SizeChange);
                // The first SwapColor entry is the starting tint. Without entries it falls back to
                // transparent black, which is applied only when the animation is SwapColor.
                Color color = (obj.SwapColor != null && obj.SwapColor.Length > 0) ? obj.SwapColor[0] : new Color();
                animationIcon.SetSprite(isnull ? null : obj.Sprite, obj.AnimationImage == ImageAnimation.SwapColor, color);
                animationIcon.SetPriority(obj.Priority);
                animationIcon.SetAnimations(obj.AnimationPulsing, obj.AnimationImage == ImageAnimation.SwapColor, obj.SwapColor, 0.5f);
                animationIcon.SetScaleable(obj.AnimationMapScaleable);
            }
        }
        public void LessVisibleMiniMapIcon(float alpha)
        {
            if (prevAlpha == alpha)
                return;
            animationIcon.MiniMapIcon.Transparency(alpha);
        }
        public void Show(bool state)
        {
            // Icons are toggled only on a change, checked against both the cached flag and the
            // minimap icon's own active state.
            if (animationIcon.isVisible != state || animationIcon.MiniMapIcon.ActiveSelf != state)
            {
                animationIcon.MapIcon.Active(state);
                animationIcon.MiniMapIcon.Active(state);
                animationIcon.isVisible = state;
            }
        }
        private void Reposition(Vector3 pos, Quaternion rot)
        {
            if (!animationIcon.isVisible)
                return;
            animationIcon.MapIcon.Resize(MonoSingleton<NewMapController>.I.mapScaleFactor);
            // The big-map icon uses the object's world position directly, while the minimap icon
            // gets the position and rotation computed through MapInfo.
            animationIcon.MapIcon.SetPosition(Info.Pos);
            animationIcon.MiniMapIcon.SetPosition(pos, rot);
        }
        public void ManualUpdate(MapInfo mapInfo)
        {
            if (m_Target!=null)
            {
                // StaticPos and StaticRot freeze the position or rotation given at setup, even
                // while a target is followed.
                if (!Info.StaticPos)
                    Info.Pos = m_Target.position;
                if (!Info.StaticRot)
                    Info.Rot = m_Target.rotation;
            }
            bool isAllowed = Info.Priority > mapInfo.DisablePriority;         //Какой то приоритет отображения
            Vector2 dir = mapInfo.Direction(Info.Pos);
            // For visible objects with a finite MaxDist, the distance test applies too: squared
            // distance against MaxDist squared, so MaxDist 100 shows the icon while sqrMagnitude
            // is below 10000. Always-visible objects keep the priority result, and invisible ones
            // are always hidden.
            if (Info.Visible)
            {
                if (!Info.IsAlwaysVisible)
                {
                    //Проверка на максимальное расстояние
                    float dis = dir.sqrMagnitude;//расстояние от объекта до точки миникарты
                    isAllowed = isAllowed && dis < Info.MaxDist * Info.MaxDist;
                }
            }
            else
            {
                //Объекта нет (закончил жить)
                isAllowed = false;
            }
            Show(isAllowed);
            if (isAllowed)
            {
                //Изменяем положение
                Vector2 pos;
                Quaternion rotation;
                mapInfo.GetStation(dir, out pos, out rotation);
                this.Reposition(pos, rotation);
            }
        }
    }
}
