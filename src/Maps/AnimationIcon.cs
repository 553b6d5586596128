/*
 * Creates and owns the pair of icons for one map object: an "IconMap" prefab instance on the big
 * map and an "IconMiniMap" instance on the minimap. Every setting is applied to both. Construction
 * parents them under the controller's roots, so the controller should exist before objects are
 * built. SetSprite also sizes the big-map icon from the sprite bounds and stores that size as its
 * base scale for later map zoom.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Maps
{
    public class AnimationIcon
    {
        public readonly MapIcon MapIcon;
        public readonly MiniMapIcon MiniMapIcon;
        public bool isVisible;
        public AnimationIcon()
        {
            MapIcon = GameObject.Instantiate(PrefabsData.Get("IconMap")).GetComponent<MapIcon>();
            MiniMapIcon = GameObject.Instantiate(PrefabsData.Get("IconMiniMap")).GetComponent<MiniMapIcon>();
            MapIcon.Init(MapObjectController.MapIconsRoot);
            MiniMapIcon.Init(MapObjectController.MinimapIconsRoot);
        }
        private bool _activeAnimation;
        public bool activeAnimation
        {
            get { return _activeAnimation; }
        }
        private static Quaternion defRot = Quaternion.Euler(90, 0, 0);
        private const float DefaultTimeFlashAnim = 3f;
        private const float defScale = 39.2f;

        public void SetScaleable(bool state)
        {
            MapIcon.isScaleable = state;
        }

        public bool Check()
        {
            // True when an icon's sprite renderer or its object is gone. Callers use it to skip
            // work on destroyed icons.
            return MapIcon.Icon == null || MapIcon.Icon.gameObject == null || MiniMapIcon.Icon == null || MiniMapIcon.Icon.gameObject == null;
        }

        #region Set props
        public void SetSprite(Sprite sprite, bool isColor = false, Color Color = new Color())
        {
            if (Check())
                return;
            if (sprite != null)
            {
                Vector3 scale;
                var ex = sprite.bounds.extents;
                // Each axis is defScale divided by four times the sprite's extent; for example, an
                // extent of 0.5 gives 39.2 / 2 = 19.6.
                scale.x = defScale / (ex.x * 4);
                scale.y = defScale / (ex.y * 4);
                scale.z = defScale;
                MapIcon.Trans.localScale = scale;
                // defRot lays the big-map icon flat, 90° about x.
                MapIcon.Trans.rotation = defRot;
                MapIcon.baseScale = scale;
            }
            MapIcon.Icon.sprite = sprite;
            MiniMapIcon.Icon.sprite = sprite;
            // Colour is applied only to swap-colour icons; otherwise the existing tint stays.
            if (isColor)
            {
                MapIcon.Icon.color = Color;
                MiniMapIcon.Icon.color = Color;
            }
        }
        public void SetDefault()
        {
            MapIcon.SetDefault();
            MiniMapIcon.SetDefault();
        }
        public void SetPriority(int priority)
        {
            MapIcon.SetPriority(priority);
            MiniMapIcon.SetPriority(priority);
        }
        public void SetAnimations(bool isPulse = false, bool flashColor = false, Color[] flashcolor = null, float speed = 0.5f)
        {
            if (isPulse)
            {
                _activeAnimation = true;
                // Pulsing switches the minimap animation to shrink-and-enlarge and marks the
                // animation as active.
                MiniMapIcon.AnimControl.TA = AnimationsInCanvas.TypeAnimation.ShrinkEnlarge;
            }

            // Looping and play-on-enable are set for every icon, so the animation restarts
            // whenever the icon is shown again.
            MiniMapIcon.AnimControl.Loop = true;
            MiniMapIcon.AnimControl.PlayOnEnable = true;
            PlayAnim();
        }
        public void PlayAnim()
        {
            MapIcon.AnimControl.PlayAnim();
            MiniMapIcon.AnimControl.PlayAnim();
        }
        public void StopAnim()
        {
            MapIcon.AnimControl.StopAnim();
            MiniMapIcon.AnimControl.StopAnim();
        }
        #endregion
        public void FlashAnimationActive(float time, bool force)
        {
            // Without force, an already active animation is left alone. The call only raises the
            // activeAnimation flag.
            if (_activeAnimation && !force)
                return;

            _activeAnimation = true;
        }
        public void FlashAnimationActive(bool force) { FlashAnimationActive(DefaultTimeFlashAnim, force); }
    }
}
