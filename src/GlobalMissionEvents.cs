/*
 * Static hub that broadcasts cutscene and mission events to any subscriber, identifying the sender
 * by a Type and an event kind. Arguments live in shared static storage that is filled before an
 * event is raised and cleared right after, so handlers must copy whatever they need during the
 * call. A mission event carries no message, one string or a list of strings, depending on which
 * overload is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GlobalMissionEvents
{
    public enum TypeCutsceneEvent
    {
        None,
        Begin,
        End,
        Skip
    }
    public class CutsceneArgs
    {
        public Type Type;
        public TypeCutsceneEvent Event;
        public string AddID;

        public void Clear()
        {
            Type = null;
            Event = TypeCutsceneEvent.None;
            AddID = null;
        }
    }

    public static event Action<CutsceneArgs> CutsceneEvent;


    /// <summary>
    /// One instance is reused for every cutscene event. Handlers receive this object itself, so its
    /// fields are reset once CallCutsceneEvent returns.
    /// </summary>
    private static CutsceneArgs m_CutsceneArgs = new CutsceneArgs();

    public static void CallCutsceneEvent(Type type,TypeCutsceneEvent eventType, string addID = null)
    {
        if(CutsceneEvent != null)
        {
            m_CutsceneArgs.Type = type;
            m_CutsceneArgs.Event = eventType;
            m_CutsceneArgs.AddID = addID;


            CutsceneEvent(m_CutsceneArgs);
        }

        // Runs even when nobody subscribed, leaving the shared args empty between calls.
        m_CutsceneArgs.Clear();
    }
    #region MISSIONS_EVENT

    public enum TypeMissionEvent
    {
        None,
        Complete,
        Fail,
        SimpleEvent//Активирует IscriptCondition, который проверяет атрибут, при передачи какой-либо информации Сообщения, менеджеру (Также он ставит определенные переменные)
    }
    public enum TypeMessage
    {
        None,
        Single,
        Multi
    }
    public struct MissionArgs
    {
        public Type Type;
        public TypeMissionEvent Event;

        public TypeMessage TypeMessage;
        //Cообщения могут быть 2-х типов, при типе Single, будет доставаться string, при Multi - List<string>
        public string Message;
        public List<string> Messages;

        public void Clear()
        {
            Type = null;
            Event = TypeMissionEvent.None;
            TypeMessage = TypeMessage.None;
            Message = null;
            Messages.Clear();
        }
    }

    public static event Action<MissionArgs> MissionEvent;

    /// <summary>
    /// Shared list handed to handlers as MissionArgs.Messages. The caller's list is copied into it,
    /// so the caller keeps its own list, and it is emptied after each dispatch.
    /// </summary>
    private static List<string> Messages = new List<string>(10);//лист с сообщениями, связанные к команд, с перввого запуска уже будет создан, и будет обновляться при каждом вызове

    public static void CallMissionEvent(Type type, TypeMissionEvent eventType, List<string> msgs = null)
    {
        if (MissionEvent != null)
        {
            // A null or empty list leaves TypeMessage as None and Messages null.
            var args = new MissionArgs();

            //При наличии сообщений, мы создаем аргументы, у которых будет тип сообщения, равный multi, и только потом вызаваем метод.
            if(msgs != null && msgs.Count > 0)
            {
                Messages.Clear();

                args.TypeMessage = TypeMessage.Multi;
                Messages.AddRange(msgs);

                args.Messages = Messages;
            }


            CallMissionEvent(args, type, eventType);
        }
    }
    private static void CallMissionEvent(MissionArgs args, Type type, TypeMissionEvent eventType)
    {
        if (MissionEvent != null)
        {
            args.Type = type;
            args.Event = eventType;

            MissionEvent(args);
        }

        // Empties the shared list after all handlers return, so a MissionArgs kept by a handler
        // later shows no messages.
        Messages.Clear();
    }
    public static void CallMissionEvent(Type type, TypeMissionEvent eventType,string msg = null)
    {
        if (MissionEvent != null)
        {
            var args = new MissionArgs();

            //При наличии сообщения, мы создаем аргументы, у которых будет тип сообщения, равный single, и только потом вызаваем метод.
            if (!string.IsNullOrEmpty(msg))
            {
                args.TypeMessage = TypeMessage.Single;
                args.Message = msg;
                
            }


            CallMissionEvent(args, type, eventType);
        }
    }
    #endregion
}
