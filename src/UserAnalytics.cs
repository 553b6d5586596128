/*
 * The game's analytics channel. No analytics service is connected to this build, so a message is
 * accepted and dropped; the last ones are kept in SentMessages so a test can see what the game
 * reported. Null and empty messages are ignored.
 */
using System.Collections.Generic;

public static class UserAnalytics
{
    /// <summary>
    /// Сколько последних сообщений хранится
    /// </summary>
    private const int CountKeepMessages = 256;

    private static readonly List<string> m_Sent = new List<string>(CountKeepMessages);

    /// <summary>
    /// Последние отправленные сообщения, от старых к новым
    /// </summary>
    public static IList<string> SentMessages { get { return m_Sent.AsReadOnly(); } }

    public static void PushMessageSent(string message)
    {
        if (string.IsNullOrEmpty(message)) return;
        if (m_Sent.Count >= CountKeepMessages)
            m_Sent.RemoveAt(0);
        m_Sent.Add(message);
    }
}
