/*
 * Forwards the component's disable and destroy events to registered IMonoCycleLife objects. One
 * instance lives in the static I. Registrations made before it exists wait in a static list and
 * move into the instance list in Awake. A later duplicate component removes itself there.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonoCycleLifeControl : MonoBehaviour
{
    private static MonoCycleLifeControl I;

    /// <summary>
    /// Once the instance is destroyed, Unity's null comparison makes this false, so Add falls back
    /// to the static list until a new instance wakes.
    /// </summary>
    public static bool Can => I != null && I.gameObject != null;


    private static readonly List<IMonoCycleLife> m_StaticList = new List<IMonoCycleLife>(100);


    private readonly List<IMonoCycleLife> m_List = new List<IMonoCycleLife>(100);

    public static void Add(IMonoCycleLife elem)
    {
        if (Can)
        {
            I.InnerAdd(elem);
        }
        else
            InnerStaticAdd(m_StaticList, elem);
    }

    private static void StaticAdd(IMonoCycleLife elem) => InnerStaticAdd(m_StaticList, elem);


    private static void InnerStaticAdd(List<IMonoCycleLife> List, IMonoCycleLife elem)
    {
        if (List == null || elem == null)
            return;

        // Purges null entries while scanning backwards; finding the element already present ends
        // the add, so each object is held once.
        for (var i = List.Count - 1; i >= 0; i--)
        {
            var item = List[i];
            if (item is null)
                List.RemoveAt(i);
            else if (item == elem)
                return;
        }

        List.Add(elem);
    }

    private void InnerAdd(IMonoCycleLife elem) => InnerStaticAdd(m_List, elem);






    void Awake()
    {
        if (I != null)
        {
            // Destroy(this) removes only this component, leaving its GameObject in place.
            Destroy(this);
            return;
        }

        I = this;
        ConvertStaticToNonStatic();
    }

    /// <summary>
    /// Moves entries through the de-duplicating add, then empties the static list so nothing is
    /// carried over twice.
    /// </summary>
    private void ConvertStaticToNonStatic()
    {
        for (var i = m_StaticList.Count - 1; i >= 0; i--)
            InnerAdd(m_StaticList[i]);

        m_StaticList.Clear();
    }

    void OnDisable()
    {
        for (var i = m_List.Count - 1; i >= 0; i--)
        {
            var item = m_List[i];
            if (item == null)
                continue;

            // An exception from one listener is logged and caught so the remaining listeners are
            // still notified.
            try
            {
                item.SetDisable();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    void OnDestroy()
    {
        for (var i = m_List.Count - 1; i >= 0; i--)
        {
            var item = m_List[i];
            if (item == null)
                continue;

            try
            {
                item.SetDestroy();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Cleared after notifying, so no listener gets SetDestroy twice from this instance.
        m_List.Clear();
    }
}
