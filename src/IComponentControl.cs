/*
 * Registry of components of type T stored under Keys, removable either by key or by the component
 * itself.
 */
using UnityEngine;

public interface IComponentControl<T>
{
    void Register(Keys key,T component);

    void Unregister(Keys key);
    void Unregister(T component);
}
