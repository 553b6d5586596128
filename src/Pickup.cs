/*
 * Base for collectibles bound to a trigger zone. The Trigger setter subscribes Action to the
 * zone's Enter event, so entering the zone runs the subclass's OnAction and then destroys the
 * zone's GameObject. Changing AddType rebuilds the model from the subclass's GetModel. AddFlyInfo
 * places a gain notice at the model, or at the zone if there is no model.
 */
using UnityEngine;

public abstract class Pickup {
    protected int m_AddType = -1;
    private TriggerZone m_Trigger;
    private GameObject m_Model;
    protected int m_Count;
    private TypePickup m_Type;

    public Pickup(TypePickup type, TriggerZone trigger) {
        m_Type = type;
        Trigger = trigger;
    }

    protected abstract GameObject GetModel { get; }
    protected abstract Sprite GetSprite { get; }

    /// <summary>
    /// Unhooks the previous zone before hooking the new one, so after reassignment Action fires
    /// only for the current zone.
    /// </summary>
    public TriggerZone Trigger {
        get {
            return m_Trigger;
        }
        set {
            if (m_Trigger != null) {
                m_Trigger.Enter -= Action;
            }
            m_Trigger = value;
            if (m_Trigger != null) {
                m_Trigger.Enter += Action;
            }
        }
    }

    public int Count {
        get {
            return m_Count;
        }
        set {
            m_Count = value;
        }
    }

    /// <summary>
    /// Setting the current value again keeps the existing model instead of rebuilding it.
    /// </summary>
    public int AddType {
        get {
            return m_AddType;
        }
        set {
            if (m_AddType != value) {
                m_AddType = value;
                AddModel();
            }
        }
    }

    protected abstract void OnAction();

    protected void Action() {
        OnAction();
        // Runs after OnAction, so the notice can still read the model's position before the zone
        // object and the model under it are destroyed.
        GameObject go = m_Trigger.gameObject;
        if (go != null) {
            Object.Destroy(go);
        }
    }

    protected void AddModel() {
        if (m_Model != null) {
            Object.Destroy(m_Model);
        }
        m_Model = GetModel;
        if (m_Model == null) {
            return;
        }
        // The model goes under a child named "Model" if one exists, otherwise under the zone
        // itself, and is then snapped to that parent's origin.
        Transform parent = m_Trigger.transform;
        Transform find = parent.Find("Model");
        if (find == null) {
            find = parent;
        }
        parent = m_Model.transform;
        parent.SetParent(find, true);
        parent.localPosition = Vector3.zero;
        parent.localRotation = Quaternion.identity;
    }

    protected void AddFlyInfo(int value) {
        ManagerTakenFlyView.ParamsTakenFlyView param = new ManagerTakenFlyView.ParamsTakenFlyView();
        Transform transform = (m_Model == null) ? Trigger.transform : m_Model.transform;
        param.Position = transform.position;
        param.Text = value.ToString();
        param.Positiv = (value >= 0);
        param.Sprite = GetSprite;
        ManagerTakenFlyView.Static_Add(param);
    }

    public void SetCondition(System.Predicate<GameObject> condition) {
        m_Trigger.SetUniqueCondition(condition);
        m_Trigger.TypeTriggerZone = TypeEnterTriggerZone.Unique;
    }
}
