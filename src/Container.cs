/*
 * Stores non-null elements under rising integer ids, in nodes taken from a pool shared by every
 * Container with the same T. Nodes go back to that pool when they are removed.
 */
using System.Collections.Generic;

public class Container<T> where T : class {
    //emulate static ctor
    static ObjectsPool<NodeByID<T>> nodePool = new ObjectsPool<NodeByID<T>>(CreateNode, 10);

    List<NodeByID<T>> elems = new List<NodeByID<T>>();
    int ids = int.MinValue;

    public Container() { }

    static bool CreateNode(out NodeByID<T> Node) {
        Node = new NodeByID<T>();
        return true;
    }

    public List<NodeByID<T>> Objects { get { return elems; } }

    public int Add(T elem) {
        int id = 0;
        if(elem != null) {
            // Ids start just above int.MinValue; 0 is returned for a null element, which is not
            // stored.
            id = ++ids;
            elems.Add(nodePool.Get().Set(id, elem));
        }
        return id;
    }

    public void Remove(T listener) {
        if(listener == null) return;
        for(int i = elems.Count - 1; i >= 0; i--) {
            // T is only constrained to class, so this is reference equality.
            if(!(elems[i].Value == listener)) continue;
            InnerRemoveAt(elems[i], i);
        }
    }

    public void Remove(int ID) {
        for(int i = elems.Count - 1; i >= 0; i--) {
            if(elems[i].ID != ID) continue;
            InnerRemoveAt(elems[i], i);
        }
    }

    void InnerRemoveAt(NodeByID<T> node, int index) {
        // Removing the newest node lowers the counter, so its id is handed to the next Add.
        if(node.ID == ids) ids--;
        elems.RemoveAt(index);
        nodePool.Return(node.Clear());
    }

    public void RemoveAt(int index) {
        if(index >= elems.Count) return;
        InnerRemoveAt(elems[index], index);
    }
}
