/*
 * Component standing in for a Transform taken from an inspector default or from a function given
 * to Set. The position, rotation and component lookups resolve Target on every access, so a
 * function can redirect them to a different transform between calls. When Target resolves to null,
 * these accesses throw.
 */
using System;
using UnityEngine;

public sealed class MonoWrapTransform : MonoBehaviour
{
    [SerializeField]
    GetTransform m_Get = new GetTransform();

    public void Set(Func<Transform> func)
    {
        m_Get.SetFunc(func);
    }

    public void SetDefault(Transform target)
    {
        m_Get.SetDefaultValue(target);
    }
    public Transform Target
    {
        get => m_Get;
    }


    public Vector3 localPosition
    {
        get => Target.localPosition;

        set => Target.localPosition = value;
    }

    public Quaternion localRotation
    {
        get => Target.localRotation;

        set => Target.localRotation = value;
    }

    public Vector3 position
    {
        get => Target.position;

        set => Target.position = value;
    }

    public Quaternion rotation
    {
        get => Target.rotation;

        set => Target.rotation = value;
    }

    public static implicit operator Transform(MonoWrapTransform wrap) => wrap.Target;

    public T GetComponentInChildren<T>(bool uncludeInactive)
    {
        var go = m_Get.Get;
        return go.GetComponentInChildren<T>(uncludeInactive);
    }

    public T GetComponent<T>()
    {
        // Called on the Transform itself, which searches that Transform's GameObject.
        var go = m_Get.Get;
        return go.GetComponent<T>();
    }
}
