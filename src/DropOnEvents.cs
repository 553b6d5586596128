/*
 * Drops a set of loot items at the character's position when the character dies, and resets that
 * set to its serialized defaults when the character is revived. Awake builds the item set. Init
 * stores the life-event source and transform, then subscribes the handlers according to the
 * inspector flags. Set can re-subscribe them later.
 */
using Random = UnityEngine.Random;

public class DropOnEvents : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    bool canDrop;
    [UnityEngine.SerializeField]
    bool clearAfterDrop;

    [UnityEngine.SerializeField]
    bool dropOnDeath;
    [UnityEngine.SerializeField]
    bool defaultOnResurrect;
    [UnityEngine.SerializeField]
    CharacterDropInfo[] defaultDrop;

    CharacterDropItems dropItems;

    ILifeEvents lifeEvents;
    UnityEngine.Transform TF;

    void Awake()
    {
        dropItems = new CharacterDropItems(defaultDrop, 5);
    }

    public CharacterDropItems DropItems
    {
        get
        {
            // Builds the items on first access, so callers can read them even before Unity runs
            // Awake.
            if (dropItems == null) Awake();
            return dropItems;
        }
    }
    public void Init(ILifeEvents events, UnityEngine.Transform tf)
    {
        if (events == null || tf == null) throw new System.NullReferenceException();
        TF = tf;
        lifeEvents = events;
        Set(dropOnDeath, defaultOnResurrect);
    }

    public void Set(bool onDeath = true, bool onResurrect = true)
    {
        if (lifeEvents == null) return;
        // The death handler is attached or detached only when dropOnDeath is set in the inspector.
        // When it is false, the onDeath argument does nothing. Removing the handler before adding
        // it keeps repeated calls from subscribing twice.
        if (dropOnDeath)
        {
            lifeEvents.EmptyDeath -= OnDeath;
            if (onDeath) lifeEvents.EmptyDeath += OnDeath;
        }
        lifeEvents.EmptyResurrection -= OnResurrect;
        if (onResurrect) lifeEvents.EmptyResurrection += OnResurrect;
    }
    public void ResetToDefault()
    {
        dropItems.RemoveAll();
        dropItems.AddRange(defaultDrop);  
    }
    public bool CanDrop { get { return canDrop; } set { canDrop = value; } }
    public bool ClearAfterDrop { get { return clearAfterDrop; } set { clearAfterDrop = value; } }
    void OnDeath()
    {
        if (canDrop)
        {
            // Without a transform, the items drop at the origin.
            dropItems.Drop(TF == null ? TransUtil.V3Zero : TF.position);
            if (clearAfterDrop) dropItems.RemoveAll();
        }
    }
    void OnResurrect()
    {
        ResetToDefault();
    }
}
