/*
 * Holds a read-write target of type T and checks a candidate target.
 */
using UnityEngine;

public interface ITarget<T>
{
    bool CheckTarget(T target);

    T Target { get; set; }
}
