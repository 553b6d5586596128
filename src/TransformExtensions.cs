/*
 * Transform helpers: find a descendant by name (breadth-first, so the nearest one wins, inactive
 * objects included), find a target's aim point, create a child, and collect components of the
 * kind chosen by TypeTargetComponents.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    static readonly Queue<Transform> m_Queue = new Queue<Transform>(32);

    /// <summary>
    /// Ищет потомка с данным именем на любой глубине (ближайший по уровню).
    /// include - проверять и сам tf.
    /// </summary>
    public static Transform FindTF(this Transform tf, string name, bool include = false)
    {
        if (tf == null || name == null)
            return null;
        if (include && tf.name == name)
            return tf;
        m_Queue.Clear();
        m_Queue.Enqueue(tf);
        Transform current, child;
        while (m_Queue.Count > 0)
        {
            current = m_Queue.Dequeue();
            int count = current.childCount;
            for (int i = 0; i < count; i++)
            {
                child = current.GetChild(i);
                if (child.name == name)
                {
                    m_Queue.Clear();
                    return child;
                }
                m_Queue.Enqueue(child);
            }
        }
        return null;
    }

    /// <summary>
    /// Точка прицеливания цели: потомок с данным именем у самой цели, иначе у её корня
    /// (цель может быть коллайдером внутри машины). null, если точки нет.
    /// </summary>
    public static Transform FindAimTF(this Transform tf, string name)
    {
        if (tf == null)
            return null;
        var aim = tf.FindTF(name, true);
        if (aim != null)
            return aim;
        var root = tf.root;
        if (root != null && root != tf)
            aim = root.FindTF(name, true);
        return aim;
    }

    /// <summary>
    /// Создаёт пустой дочерний объект с нулевой локальной позицией и поворотом.
    /// </summary>
    public static Transform CreateChild(this Transform tf, string name)
    {
        var child = new GameObject(name).transform;
        child.SetParent(tf, false);
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
        child.localScale = Vector3.one;
        return child;
    }

    /// <summary>
    /// Fills the list with the T components chosen by type: Self - on tf only, Childs - tf and
    /// its descendants, Parent - tf and its ancestors. None (do not receive) just clears the list;
    /// Manual leaves it as it is, because the caller supplies it.
    /// </summary>
    public static void GetComponentsList<T>(this Transform tf, TypeTargetComponents type, List<T> list, bool includeInactive)
    {
        if (list == null)
            return;
        if (type == TypeTargetComponents.Manual)
            return;
        list.Clear();
        if (tf == null)
            return;
        switch (type)
        {
            case TypeTargetComponents.Self:
                list.AddRange(tf.GetComponents<T>());
                break;
            case TypeTargetComponents.Childs:
                list.AddRange(tf.GetComponentsInChildren<T>(includeInactive));
                break;
            case TypeTargetComponents.Parent:
                list.AddRange(tf.GetComponentsInParent<T>(includeInactive));
                break;
        }
    }
}
