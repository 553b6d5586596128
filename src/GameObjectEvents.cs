/*
 * Turns Unity lifecycle callbacks into a single Events stream. Awake sends FirstActive and Active,
 * hierarchy activation changes send Active or Deactive, and destruction sends Destroy.
 * m_LastActive keeps Active and Deactive alternating.
 */
using UnityEngine;

public class GameObjectEvents : MonoBehaviour {


    public event System.Action<GameObjectEventType> Events;

    void CallEvent(GameObjectEventType type)
    {
        if(Events != null)
        {
            Events(type);
        }
    }

    bool m_LastActive;





    void OnEnable()
    {
        // Awake has already reported Active, so the first OnEnable after it sends nothing.
        if (!m_LastActive)
        {
            var curActive = gameObject.activeInHierarchy;
            if (curActive)
            {
                m_LastActive = true;
                CallEvent(GameObjectEventType.Active);
            }
        }
    }


    void OnDisable()
    {
        if (m_LastActive)
        {
            var curActive = gameObject.activeInHierarchy;
            // Disabling only this component while the object stays active sends nothing and keeps
            // m_LastActive set.
            if (!curActive)
            {
                m_LastActive = false;
                CallEvent(GameObjectEventType.Deactive);
            }
        }
    }

    void OnDestroy()
    {
        m_LastActive = false;
        CallEvent(GameObjectEventType.Destroy);
    }

    /// <summary>
    /// Only handlers added before Awake receive FirstActive and this first Active.
    /// </summary>
    void Awake()
    {
        m_LastActive = true;
        CallEvent(GameObjectEventType.FirstActive);
        if (m_LastActive)
        {
            CallEvent(GameObjectEventType.Active);
        }
    }

}
