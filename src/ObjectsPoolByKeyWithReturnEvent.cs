/// <summary>
/// Key-based pool that tells listeners each time an element is accepted back by Return; refused
/// returns raise nothing.
/// </summary>
sealed public class ObjectsPoolByKeyWithReturnEvent<TKey, TValue> : ObjectsPoolByKey<TKey, TValue> where TValue : class {
    Container<EmptyMethod<TKey, TValue>> containerListeners = new Container<EmptyMethod<TKey, TValue>>();

    public ObjectsPoolByKeyWithReturnEvent(FactoryMethod<TKey, TValue> _factory, int capacity, System.Collections.Generic.IEqualityComparer<TKey> compare)
        : base(_factory, capacity, compare) { }

    public override bool Return(TKey key, TValue elem) {
        var b = base.Return(key, elem); if(b) DelegateToListeners(key, elem); return b;
    }

    //PoolEvent
    public event EmptyMethod<TKey, TValue> ReturnEvent {
        // Listeners are kept in a Container, so removal matches only the same delegate instance,
        // by reference.
        add { containerListeners.Add(value); }
        remove { containerListeners.Remove(value); }
    }

    public void RemoveListenerByID(int id) { containerListeners.Remove(id); }

    //inner
    void DelegateToListeners(TKey key, TValue elem) {
        EmptyMethod<TKey, TValue> del;
        var list = containerListeners.Objects;
        // Runs the newest listener first and walks backwards, so null entries can be removed
        // during the loop.
        for(int i = list.Count - 1; i >= 0; i--) {
            del = list[i].Value;
            if(del == null) containerListeners.RemoveAt(i); else del(key, elem);
        }
    }
}
