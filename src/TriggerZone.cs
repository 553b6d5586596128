/*
 * Trigger zone that reports who may enter it, chosen by TypeTriggerZone: the player on foot, the
 * player's vehicle, either of them, any object (None), or the predicate given to
 * SetUniqueCondition (Unique). TriggerElement does the tracking on Unity's OnTriggerEnter and
 * OnTriggerExit messages; this class gives it the condition and turns its hooks into events.
 * EnterSender gets the whole object that entered (the owner of the collider's rigidbody, e.g. the
 * vehicle), then Enter fires; Exit fires when it leaves, is disabled or destroyed, or on UseExit.
 * The condition is installed in the constructor (not in Awake, which subclasses such as
 * MapInteractiveObject declare themselves) and again after SetDefault.
 */
using System;
using UnityEngine;

public class TriggerZone : TriggerElement, IContactEnter
{
    [SerializeField]
    private TypeEnterTriggerZone m_TypeTriggerZone = TypeEnterTriggerZone.PlayerOrPlayerVehicle;

    private Predicate<GameObject> m_UniqueCondition;
    private GameObject m_Sender;

    /// <summary>
    /// Вход подходящего объекта в зону
    /// </summary>
    public event Action Enter;

    /// <summary>
    /// Вход подходящего объекта в зону, с этим объектом (владелец rigidbody коллайдера)
    /// </summary>
    public event Action<GameObject> EnterSender;

    /// <summary>
    /// Вход объекта, не прошедшего условие
    /// </summary>
    public event Action<GameObject> WrongEnter;

    /// <summary>
    /// Выход объекта из зоны
    /// </summary>
    public event Action Exit;

    public TriggerZone()
    {
        Conditions = CheckConditions;
    }

    public TypeEnterTriggerZone TypeTriggerZone
    {
        get { return m_TypeTriggerZone; }
        set { m_TypeTriggerZone = value; }
    }

    /// <summary>
    /// Объект сейчас в зоне
    /// </summary>
    public bool IsEnter
    {
        get { return state == TriggerZoneState.Enter; }
    }

    /// <summary>
    /// Объект, вошедший последним (null, если в зоне никого)
    /// </summary>
    public GameObject Sender
    {
        get { return IsEnter ? m_Sender : null; }
    }

    /// <summary>
    /// Condition used by TypeEnterTriggerZone.Unique (Pickup.SetCondition sets both).
    /// </summary>
    public void SetUniqueCondition(Predicate<GameObject> condition)
    {
        m_UniqueCondition = condition;
    }

    /// <summary>
    /// Включает/выключает зону; выключение сообщает выход объекта, который в ней был.
    /// </summary>
    public void Active(bool state)
    {
        enabled = state;
    }

    /// <summary>
    /// Forces the exit of the object inside (raising Exit), so the next entry is reported again.
    /// </summary>
    public void UseExit()
    {
        if (state != TriggerZoneState.Enter)
            return;
        State = TriggerZoneState.Exit;
        if (!StopCallEvent)
            ExitFromTrigger();
    }

    protected override void OnSetDefault()
    {
        // SetDefault clears the condition; the zone must keep working afterwards.
        Conditions = CheckConditions;
        m_Sender = null;
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        m_Sender = GetOwnerObject(sender);
        var enterSender = EnterSender;
        if (enterSender != null) enterSender(m_Sender);
        var enter = Enter;
        if (enter != null) enter();
    }

    protected override void WrongEnterFromTrigger(GameObject sender)
    {
        var wrong = WrongEnter;
        if (wrong != null) wrong(sender);
    }

    protected override void ExitFromTrigger()
    {
        m_Sender = null;
        var exit = Exit;
        if (exit != null) exit();
    }

    private bool CheckConditions(GameObject go)
    {
        if (go == null)
            return false;
        switch (m_TypeTriggerZone)
        {
            case TypeEnterTriggerZone.None:
                return true;
            case TypeEnterTriggerZone.Player:
                return IsPlayer(go);
            case TypeEnterTriggerZone.PlayerVehicle:
                return IsPlayerVehicle(go);
            case TypeEnterTriggerZone.PlayerOrPlayerVehicle:
                return IsPlayer(go) || IsPlayerVehicle(go);
            case TypeEnterTriggerZone.Unique:
                return m_UniqueCondition != null && m_UniqueCondition(go);
        }
        return false;
    }

    /// <summary>
    /// The player's character (on foot: while in a vehicle the vehicle is the controlled object).
    /// </summary>
    private static bool IsPlayer(GameObject go)
    {
        CharacterInfo info = Player.Info;
        if (info == null)
            return false;
        Transform player = info.transform;
        Transform current = Player.CurrentObjectPlayerControl;
        if (current != null && current != player)
            return false;
        return IsPartOf(go.transform, player);
    }

    /// <summary>
    /// The vehicle the player controls now.
    /// </summary>
    private static bool IsPlayerVehicle(GameObject go)
    {
        Transform current = Player.CurrentObjectPlayerControl;
        if (current == null)
            return false;
        CharacterInfo info = Player.Info;
        if (info != null && current == info.transform)
            return false;
        return IsPartOf(go.transform, current);
    }

    private static bool IsPartOf(Transform tf, Transform target)
    {
        return tf == target || tf.IsChildOf(target);
    }

    /// <summary>
    /// The object a collider belongs to: the owner of its rigidbody, or the object itself.
    /// </summary>
    private static GameObject GetOwnerObject(GameObject go)
    {
        if (go == null)
            return null;
        var rb = go.GetComponentInParent<Rigidbody>();
        return rb != null ? rb.gameObject : go;
    }
}
