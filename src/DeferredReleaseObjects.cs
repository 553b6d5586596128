using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Отложенный вызов Destroy, по таймеру
/// </summary>
public class DeferredReleaseObjects : MonoBehaviour
{
    public static DeferredReleaseObjects I;

    /// <summary>
    /// Scratch entry shared by all methods. InnerCheckObject leaves it pointing at the match it
    /// found, and DeferredDestroy then edits that entry's timer directly.
    /// </summary>
    private InnerDeferredItem item;

    private List<InnerDeferredItem> innerList = new List<InnerDeferredItem>(100);
    private List<InnerDeferredItem> cacheFreeItems = new List<InnerDeferredItem>(10);

    public void DeferredDestroy<T>(ICollection<T> coll, float timer) where T : Object
    {
        if (coll == null || coll.Count == 0)
        {
            return;
        }

        foreach (Object method in coll)
        {
            DeferredDestroy(method, timer);
        }
    }

    public void StopDestroy(ICollection<Object> coll)
    {
        if (coll == null || coll.Count == 0)
        {
            return;
        }

        foreach (Object method in coll)
        {
            StopDestroy(method);
        }
    }

    public void DeferredDestroy(Object obj, float timer)
    {
        if (obj == null)
        {
            return;
        }

        // A zero or negative delay drops any pending entry for the object and asks Unity to
        // destroy it right away.
        if (timer <= 0f)
        {
            InnerRemoveObject(obj);
            Destroy(obj, 0f);
        }
        else
        {
            // An object that is already queued keeps a single entry and only its timer is
            // replaced. Queuing it with 2 and then 0.5 seconds destroys it after 0.5.
            if (InnerCheckObject(obj))
            {
                item.Timer = timer;
                return;
            }

            // Reuse the last pooled holder when one exists, otherwise allocate a new one.
            int count = cacheFreeItems.Count;
            if (count == 0)
            {
                item = new InnerDeferredItem();
            }
            else
            {
                item = cacheFreeItems[count - 1];
                cacheFreeItems.RemoveAt(count - 1);
            }
            item.Obj = obj;
            item.Timer = timer;
            innerList.Add(item);
        }
    }

    public bool CheckObject(Object obj)
    {
        if (obj == null)
        {
            return false;
        }

        return InnerCheckObject(obj);
    }

    public void StopDestroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }

        InnerRemoveObject(obj);
    }

    private void InnerRemoveObject(Object obj)
    {
        // Walks the whole list and returns every matching entry to the pool, not just the first
        // one found.
        for (int i = innerList.Count - 1; i >= 0; i--)
        {
            item = innerList[i];
            if (item.Obj != obj)
            {
                continue;
            }

            innerList.RemoveAt(i);
            item.Obj = null;
            cacheFreeItems.Add(item);
        }
    }

    private bool InnerCheckObject(Object obj)
    {
        for (int i = innerList.Count - 1; i >= 0; i--)
        {
            item = innerList[i];
            if (item.Obj != obj)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the first instance becomes I, and any later one removes itself.
    /// </summary>
    void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }


    private void Update()
    {
        var timeDeltaTime = TimeManager.TimeDeltaTime;

        // Iterating backwards lets RemoveAt run inside the loop without skipping entries.
        for (int i = innerList.Count - 1; i >= 0; i--)
        {
            item = innerList[i];
            item.Timer -= timeDeltaTime;
            if (item.Timer <= 0)
            {
                if (item.Obj != null)
                {
                    Destroy(item.Obj, 0f);
                }
                this.cacheFreeItems.Add(item);
                innerList.RemoveAt(i);
            }
        }
    }

    private class InnerDeferredItem
    {
        public Object Obj;
        public float Timer;
    }



}
