/// <summary>
/// Keeps a growable array of objects looked up by an integer id, where a subclass's CheckID decides
/// whether an object matches an id. Objects come from an external pool and go back to it:
/// AddObjectWithReturn pulls one for an id not yet held, and RemoveObject and RemoveAll hand them
/// back. The two most recently added objects sit in cacheObj1 and cacheObj2 and are checked before
/// the array scan. Removals must clear them so a returned object is not found again.
/// </summary>
public abstract class ObjectsFamily<T> {
    protected const int defCap = 5;
    //emty objs
    private const int DEF_NULL_ID = -1;
    //kesh
    T cacheObj1, cacheObj2;

    IPoolByIntIDSimpleReturn<T> external;
    //array objs
    protected T[] Objects;
    protected int lastIndex = 0;

    public ObjectsFamily(IPoolByIntIDSimpleReturn<T> objectModule, int capacity = defCap) {
        Objects = new T[capacity];
        external = objectModule;
    }

    public IPoolByIntIDSimpleReturn<T> ObjectModule {
        set => external = value;
    }

    public virtual int Count => lastIndex;
    protected virtual int NULL_ID => DEF_NULL_ID;
    //object contorls

    protected abstract bool CheckID(int id, T obj);

    /// <summary>
    /// Scans from the newest entry down, so with several matches the most recently added wins;
    /// index stays -1 when nothing matches.
    /// </summary>
    protected bool GetIndexByID(int id, out int index) {
        index = -1;
        for (int i = lastIndex - 1; i >= 0; i--) {
            if (CheckID(id, Objects[i])) {
                index = i;
                return true;
            }
        }
        return false;
    }

    public T GetObject(int id) {
        if (cacheObj1 != null) {
            if (CheckID(id, cacheObj1)) {
                return cacheObj1;
            }
        }
        if (cacheObj2 != null) {
            if (CheckID(id, cacheObj2)) {
                return cacheObj2;
            }
        }
        int i;
        return GetIndexByID(id, out i) ? Objects[i] : default;
    }

    public bool TryGetObject(int id, out T obj) {
        if (cacheObj1 != null) {
            if (CheckID(id, cacheObj1)) {
                obj = cacheObj1;
                return true;
            }
        }
        if (cacheObj2 != null) {
            if (CheckID(id, cacheObj2)) {
                obj = cacheObj2;
                return true;
            }
        }
        int i;
        var b = GetIndexByID(id, out i);
        obj = b ? Objects[i] : default;
        return b;
    }

    public bool Check(int id) {
        var b = (cacheObj1 != null && CheckID(id, cacheObj1)) || (cacheObj2 != null && CheckID(id, cacheObj2));
        if (b) { return true; }
        int i;
        return GetIndexByID(id, out i);
    }


    public virtual bool AddObject(int id) {
        T lt;
        return AddObjectWithReturn(id, out lt);
    }

    /// <summary>
    /// Adds only if the object itself answers CheckID for this id; whether the id is already held
    /// is not checked on this path.
    /// </summary>
    public bool AddObject(int id, T obj) {
        var b = CheckID(id, obj);
        if (b) { InternalAdd(obj); }
        return b;
    }

    void InternalAdd(T obj) {
        int len = Objects.Length;
        // When full, the array grows by defCap slots: a capacity of 5 holding 5 objects becomes
        // 10, with the old entries copied in order.
        if (lastIndex == len) {
            T[] t = new T[len + defCap];
            for (int i = 0;i < Objects.Length; i++) {
                t[i] = Objects[i];
            }
            Objects = t;
        }
        Objects[lastIndex++] = obj;
        cacheObj2 = cacheObj1;
        cacheObj1 = obj;
    }

    public bool AddObjectWithReturn(int id, out T obj) {
        // Fails without touching the pool when no external pool is set or the id is already held,
        // so this path never pulls a second object for an id.
        var b = external != null && !Check(id);
        if (b && external.TryGet(id, out obj)) {
            InternalAdd(obj);
        } else {
            b = false;
            obj = default;
        }
        return b;
    }


    public virtual bool RemoveObject(int id) {
        int index;
        var b = GetIndexByID(id, out index);
        if (b) {
            T value = Objects[index];
            if (external != null) external.Return(value);
            if (cacheObj1 != null) {
                if (CheckID(id, cacheObj1)) { //back up cache
                    cacheObj1 = cacheObj2;
                    cacheObj2 = default;
                }
            }
            if (cacheObj2 != null) {
                if (CheckID(id, cacheObj2)) {
                    cacheObj2 = default;
                }
            }
            // Shifts later entries one slot left so the entries below lastIndex stay packed in
            // insertion order.
            for (int i = index;i < lastIndex - 1;i++) {
                Objects[i] = Objects[i + 1];
            }
            lastIndex--;
        }
        return b;
    }

    public void RemoveAll() {
        var b = !(external == null);
        for (int i = 0;i < lastIndex;i++) {
            if (b) external.Return(Objects[i]);
            Objects[i] = default;
        }
        cacheObj1 = default;
        cacheObj2 = default;
        lastIndex = 0;
    }
}
