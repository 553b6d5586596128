/*
 * World-space sprite that marks an object on the big map. MapObject positions it, resizes it by
 * the map scale factor and sets its draw order from the object's priority.
 */
using UnityEngine;
namespace Maps
{
    //Иконка объекта на карте
    public class MapIcon : MonoBehaviour
    {
        [SerializeField]
        private GameObject              GO;
        public Transform                Trans;
        public SpriteRenderer           Icon;
        public SpriteAnimations         AnimControl;

        public bool                     isScaleable = true;
        public Vector3                  baseScale = TransUtil.V3One;
        public void Destroy()
        {
            if (GO != null) Destroy(GO);
        }
        public void SetDefault()
        {
            Trans.localRotation = TransUtil.RotZero;
        }
        public void Init(Transform par)
        {
            Trans.SetParent(par);
            SetDefault();
        }
        public void Active(bool state)
        {
            GO.SetActive(state);
        }

        public void Resize(Vector3 scale)
        {
            // Non-scaleable icons ignore both Resize overloads and keep their current scale.
            if (isScaleable) Trans.localScale = scale;
        }
        public void Resize(float scaleMultiplier)
        {
            // The multiplier is applied to baseScale (set from the sprite in
            // AnimationIcon.SetSprite), not to the current scale, so repeated calls do not
            // compound.
            if (isScaleable) Resize(baseScale * scaleMultiplier);
        }
        public void SetPosition(Vector3 pos)
        {
            // The height is always replaced with 275, so every icon sits on one plane whatever the
            // object's own y.
            pos.y = 275f;
            Trans.position = pos;
        }
        public void SetPriority(int priority)
        {
            Icon.sortingOrder = priority;
        }
    }
}
