/*
 * One incoming call in the phone queue of MobilePhoneControl: who calls (NpcName, shown on the
 * phone and used to refuse a second call from the same name) and how (TypeCall: 0 a video
 * "skype" call, 1 a phone call). Answering runs Start, rejecting runs Cancel; each runs the
 * action the creator attached, if any.
 */
using System;

public class Caller
{
    public readonly string NpcName;
    public readonly int TypeCall;

    /// <summary>
    /// Действие при ответе на звонок
    /// </summary>
    public Action OnStart;

    /// <summary>
    /// Действие при отказе от звонка
    /// </summary>
    public Action OnCancel;

    public Caller(string npcName, int typeCall)
    {
        NpcName = npcName;
        TypeCall = typeCall;
    }

    /// <summary>
    /// Игрок ответил
    /// </summary>
    public void Start()
    {
        if (OnStart != null) OnStart();
    }

    /// <summary>
    /// Игрок отклонил звонок
    /// </summary>
    public void Cancel()
    {
        if (OnCancel != null) OnCancel();
    }
}
