/*
 * Measures the combined bounds of a transform's non-trigger colliders as they would be with the
 * transform unrotated and at the world origin. The first overload fills a shared buffer with the
 * child colliders and passes it to the second. The second moves the transform to the origin,
 * encapsulates each collider's world bounds, then restores the original rotation and position.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ColliderUtility
{
    /// <summary>
    /// Shared buffer reused by every call and cleared before each fill, so its contents are only
    /// meaningful for the current call.
    /// </summary>
    private static List<Collider> m_List = new List<Collider>(100);

    public static Bounds GetFullSizeByColliders(this Transform tf, bool ignoreTrigger = true, bool includeInactive = true)
    {
        var bnd = new Bounds(TransUtil.V3Zero, TransUtil.V3Zero);
        if (tf == null)
        {
            return bnd;
        }
        m_List.Clear();
        tf.GetComponentsInChildren<Collider>(includeInactive, m_List);

        return GetFullSizeByColliders(tf, m_List, ignoreTrigger);
    }

    public static Bounds GetFullSizeByColliders(this Transform tf, List<Collider> list, bool ignoreTrigger = true)
    {
        // Starts at the origin with zero size, so the result always contains the pivot: colliders
        // spanning x from 1 to 3 give bounds spanning x from 0 to 3.
        var bnd = new Bounds(TransUtil.V3Zero, TransUtil.V3Zero);
        if (tf == null)
        {
            return bnd;
        }
        //так как размер коллайдеров зависит от локальной позиции\поворота,
        //придется временно переместить в начало координат и с 0 поворотом
        if (list.Count <= 0)
        {
            // An empty list returns the zero bounds without moving the transform.
            return bnd;
        }
        var rot = tf.rotation;
        var pos = tf.position;
        tf.rotation = TransUtil.RotZero;
        tf.position = TransUtil.V3Zero;
        //собираем размер коллайдеров
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (ignoreTrigger && list[i].isTrigger)
            {
                continue;
            }
            // World-space bounds here equal root-relative bounds, apart from the root's scale,
            // because of the temporary pose.
            bnd.Encapsulate(list[i].bounds);
        }
        //возвращаем позицию и поворот 
        tf.rotation = rot;
        tf.position = pos;
        return bnd;
    }
}
