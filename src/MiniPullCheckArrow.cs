/*
 * Pools checkpoint arrow RectTransforms under ParentArrows. Get reuses the oldest free arrow, or
 * instantiates one from the prefab when none is free. It activates the arrow and records it as
 * used. Return and ReturnAll deactivate arrows and move them to the free list. Disabling the
 * component only hides used arrows, while destroying it destroys every pooled arrow.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniPullCheckArrow : MonoBehaviour {

    [SerializeField]
    private RectTransform ParentArrows;
    [SerializeField]
    private Vector3 Scale = Vector3.one;

    List<RectTransform> pullFreeArrows = new List<RectTransform>();
    List<RectTransform> pullUsedArrows = new List<RectTransform>();

    public RectTransform Get()
    {
        RectTransform rt;
        if (pullFreeArrows.Count == 0)
        {
            GameObject go = Instantiate(PrefabsData.Get("CheckPointArrow"));
            rt = go.GetComponent<RectTransform>();
            rt.SetParent(ParentArrows);
            // Scale is applied after parenting so the arrow ends up with the serialized Scale
            // under ParentArrows.
            rt.localScale = Scale;
        }
        else
        {
            rt = pullFreeArrows[0];
            pullFreeArrows.RemoveAt(0);
        }

        rt.gameObject.SetActive(true);
        pullUsedArrows.Add(rt);
        return rt;
    }

    /// <summary>
    /// The arrow is added to the free list even if it was not in the used list, so returning it
    /// twice puts it in the pool twice.
    /// </summary>
    public void Return(RectTransform rt)
    {
        rt.gameObject.SetActive(false);
        pullUsedArrows.Remove(rt);
        pullFreeArrows.Add(rt);
    }

    public void ReturnAll()
    {
        RectTransform rt;
        // Walks backwards so RemoveAt does not skip entries.
        for(int i = pullUsedArrows.Count-1; i >= 0; --i)
        {
            rt = pullUsedArrows[i];
            rt.gameObject.SetActive(false);
            pullUsedArrows.RemoveAt(i);
            pullFreeArrows.Add(rt);
        }
    }

    /// <summary>
    /// Only toggles visibility; the arrows stay in the used list, so calling this with true shows
    /// them again.
    /// </summary>
    public void ActivityUsedArrows(bool state)
    {
        foreach (RectTransform rt in pullUsedArrows)
        {
            // Entries can be null when their objects were destroyed elsewhere.
            if (rt != null)
            {
                rt.gameObject.SetActive(state);
            }
        }
    }

    public void ClearAll()
    {
        for (int i = 0; i < pullUsedArrows.Count; i++)
        {
            if (pullUsedArrows[i] != null)
            {
                Destroy(pullUsedArrows[i].gameObject);
            }
        }

        for (int i = 0; i < pullFreeArrows.Count; i++)
        {
            if (pullFreeArrows[i] != null)
            {
                Destroy(pullFreeArrows[i].gameObject);
            }
        }
        // Both lists are emptied so the pool holds no references to destroyed objects.
        pullUsedArrows.Clear();
        pullFreeArrows.Clear();
    }

    void OnDisable()
    {
        ActivityUsedArrows(false);
    }

    void OnDestroy()
    {
        ClearAll();
    }
}
