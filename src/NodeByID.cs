/// <summary>
/// Holds an integer id with a value; Set and Clear return the node so calls can be chained.
/// </summary>
public class NodeByID<T> {
    public int ID;
    public T Value;

    public NodeByID() { }

    public NodeByID<T> Set(int id, T value) {
        ID = id;
        Value = value;
        return this;
    }

    public NodeByID<T> Clear() {
        ID = 0;
        Value = default;
        return this;
    }
}
