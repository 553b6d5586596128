/*
 * Keeps a list of idle elements ready for reuse. TryGet pops the last idle element or, when none
 * is left, asks the factory for a new one. Return stores any non-null element. RemoveCallBack
 * fires whenever an element leaves the list, so subclasses can hook it. The capacity only sizes
 * the list; nothing is created upfront (ImprovedObjectsPool does that).
 */
using System.Collections.Generic;

public class ObjectsPool<T> : IPool<T> where T : class {
    protected const int countDefCapacity = 10;

    protected FactoryMethod<T> factory;
    protected List<T> elems;

    public ObjectsPool(FactoryMethod<T> _factory, int capacity) {
        factory = _factory;
        // A negative capacity is treated as zero.
        elems = new List<T>(capacity < 0 ? 0 : capacity);
    }

    public ObjectsPool(FactoryMethod<T> _factory) : this(_factory, countDefCapacity) { }

    /// <summary>
    /// Number of idle elements stored in the pool.
    /// </summary>
    public int Count { get { return elems.Count; } }

    /// <summary>
    /// Returns an idle element or a new one from the factory; null when both fail.
    /// </summary>
    public T Get() {
        T elem;
        return TryGet(out elem) ? elem : null;
    }

    public bool TryGet(out T elem) {
        // Taking from the end keeps RemoveAt cheap; null entries are discarded and the scan moves
        // on.
        for (int i = elems.Count - 1; i >= 0; i--) {
            elem = elems[i];
            elems.RemoveAt(i);
            if (elem == null) {
                continue;
            }
            RemoveCallBack(elem);
            return true;
        }
        if (factory == null) {
            elem = null;
            return false;
        }
        return factory(out elem);
    }

    /// <summary>
    /// Stores the element for reuse; null is refused, and duplicates are not checked.
    /// </summary>
    public virtual bool Return(T elem) {
        if (elem == null) {
            return false;
        }
        elems.Add(elem);
        return true;
    }

    /// <summary>
    /// Removes a stored element without handing it out.
    /// </summary>
    public bool Remove(T elem) {
        if (elem == null) {
            return false;
        }
        for (int i = elems.Count - 1; i >= 0; i--) {
            if (elems[i] == elem) {
                elems.RemoveAt(i);
                RemoveCallBack(elem);
                return true;
            }
        }
        return false;
    }

    protected virtual void RemoveCallBack(T elem) { }

    public virtual void Clear() {
        elems.Clear();
    }

    public void SetFactoryMethod(FactoryMethod<T> _factory) {
        if (_factory != null) {
            factory = _factory;
        }
    }
}
