/*
 * Formats error messages as "ERROR <type>: ..." in one shared StringBuilder and, only when the
 * caller's flag is set, hands the text to UserAnalytics.PushMessageSent; nothing is logged
 * otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class EditorDebugError
{
    static StringBuilder sb;

    static EditorDebugError()
    {
        sb = new StringBuilder();
    }

    public static void ComponentIsNull(System.Type type, System.Type component, bool IsSendAnalytics)
    {
        sb.Append("ERROR ").Append(type)
        .Append(": Component ").Append(component).Append(" is null");
        SendMessage(IsSendAnalytics);
    }

    public static void DublicateScript(System.Type type, GameObject firstGo, GameObject curGo, bool IsSendAnalytics)
    {
        // A missing or destroyed GameObject tests false, and its name is written as empty text.
        sb.Append("ERROR ").Append(type)
        .Append(": Dublicate on ").Append(curGo ? curGo.name : string.Empty)
        .Append(". First on ").Append(firstGo ? firstGo.name : string.Empty);
        SendMessage(IsSendAnalytics);
    }

    /// <summary>
    /// Empties the builder whether or not the message was sent, so each public call starts from an
    /// empty buffer; a message with the flag unset is dropped.
    /// </summary>
    static void SendMessage(bool send)
    {
        if (send)
            UserAnalytics.PushMessageSent(sb.ToString());
        sb.Remove(0, sb.Length);
    }

    public static void ObjectIsNull(System.Type type, string name, bool IsSendAnalytics)
    {
        sb.Append("ERROR ").Append(type)
        .Append(": Object ").Append(name).Append(" is null");
        SendMessage(IsSendAnalytics);
    }

    public static void AnyError(System.Type type, string sendText, bool IsSendAnalytics)
    {
        sb.Append("ERROR ").Append(type)
        .Append(": ").Append(sendText);
        SendMessage(IsSendAnalytics);
    }
}
