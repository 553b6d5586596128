/*
 * Builds analytics message strings from angle-bracketed segments held in a StringBuilder.
 * MessageCreatorBase does the tagging and clearing, and OneMessage pulls its text from a function.
 * GameState holds a single state tag, and TaskMessages appends cached task-event tags.
 * MissionMessages combines reference-counted constant parts, a task-message buffer and additional
 * segments into one string. ToString returns the accumulated text and, by default, empties the
 * builder.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace GameAnalytic {

    public class MessageCreatorBase : IGetMessage {
        protected const char open = '<';
        protected const char close = '>';
        protected StringBuilder m_SB;

        public MessageCreatorBase(int capacity) {
            m_SB = new StringBuilder(capacity);
        }

        /// <summary>
        /// obj must not be null, because its ToString is called directly. A string argument binds
        /// to the string overload instead.
        /// </summary>
        public void AddAny(object obj) {
            AddAny(obj.ToString());
        }

        /// <summary>
        /// Null or empty input adds nothing; otherwise "Begin" becomes "&lt;Begin&gt;".
        /// </summary>
        public void AddAny(string str) {
            if (string.IsNullOrEmpty(str)) return;
            m_SB.Append(open);
            m_SB.Append(str);
            m_SB.Append(close);
        }

        public void AddAnyWithoutTag(string str) {
            if (string.IsNullOrEmpty(str)) return;
            m_SB.Append(str);
        }

        /// <summary>
        /// Empties the builder but keeps its capacity.
        /// </summary>
        public void Clear() {
            m_SB.Remove(0, m_SB.Length);
        }

        /// <summary>
        /// With clear false the text stays in the builder, and later adds extend it.
        /// </summary>
        public virtual string ToString(bool clear = true) {
            string result = m_SB.ToString();

            if (clear) Clear();

            return result;
        }
    }

    public class OneMessage : MessageCreatorBase {

        Func<string> m_Func;

        public OneMessage(Func<string> func, int cap) : base(cap) {
            m_Func = func;
        }

        /// <summary>
        /// Returns null when there is no function and an empty string when the function yields
        /// nothing. Otherwise it returns the tagged text, and the builder is always emptied,
        /// whatever clear says.
        /// </summary>
        public override string ToString(bool clear = true) {
            if (m_Func == null) return null;

            string msg = m_Func == null ? string.Empty : m_Func();
            if (string.IsNullOrEmpty(msg)) return string.Empty;
            else AddAny(msg);

            msg = m_SB.ToString();
            Clear();
            return msg;
        }
    }


    /// <summary>
    /// Constant parts are Nodes keyed by ID with a use count. On each ToString a node's Msg is
    /// appended untagged Count times, so the Msg should carry its own tags.
    /// </summary>
    class MissionMessages : MessageCreatorBase {
        class Node {
            public bool Used;
            public string ID;
            public string Msg;
            public int Count;
        }

        List<Node> m_Nodes;
        TaskMessages m_TempMessage;
        MessageCreatorBase m_ConstMessage;
        MessageCreatorBase m_AddMessage;

        public MissionMessages(TaskMessages TempMsg, int capacity) : base(capacity) {
            m_TempMessage = TempMsg;

            m_Nodes = new List<Node>(10);
            m_ConstMessage = new MessageCreatorBase(capacity);
            m_AddMessage = new TaskMessages(capacity);
        }

        /// <summary>
        /// A repeat of an active ID only raises its count when ignoreDublicate is true; otherwise
        /// the call is dropped. A new ID reuses the last unused node, which is where RemoveConst
        /// parks freed nodes, before the list grows.
        /// </summary>
        public void AddConst(string id, string msg, bool ignoreDublicate) {

            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(msg)) return;

            Node m_Node;
            for (int i = m_Nodes.Count - 1; i >= 0; i--) {
                m_Node = m_Nodes[i];
                if (!m_Node.Used) continue;
                if (m_Node.ID != id) continue;

                if (ignoreDublicate) m_Node.Count++;
                return;
            }

            for (int i = m_Nodes.Count - 1; i >= 0; i--) {
                m_Node = m_Nodes[i];
                if (m_Node.Used) continue;
                m_Node.Used = true;
                m_Node.ID = id;
                m_Node.Msg = msg;
                m_Node.Count = 1;
                return;
            }

            m_Nodes.Add(new Node() {
                ID = id,
                Msg = msg,
                Used = true,
                Count = 1
            });

        }

        /// <summary>
        /// Each call undoes one AddConst. When the count reaches zero the node is marked unused and
        /// moved to the end, so AddConst's backward scan reuses it first.
        /// </summary>
        public void RemoveConst(string id) {

            if (string.IsNullOrEmpty(id)) return;

            Node m_Node;
            for(int i = m_Nodes.Count - 1; i >= 0; i --) {
                m_Node = m_Nodes[i];
                if (!m_Node.Used) continue;
                if (m_Node.ID != id) continue;
                m_Node.Count--;
                m_Node.Used = m_Node.Count > 0;
                //Надо переместить чтобы сначала пожно бло использовать то что удалено
                if (!m_Node.Used) {
                    m_Nodes.RemoveAt(i);
                    m_Nodes.Add(m_Node);
                }
                return;
            }

        }

        /// <summary>
        /// Keeps the node objects for reuse and only resets their contents.
        /// </summary>
        void ClearNodes() {
            Node m_Node;
            string temp = null;
            for (int i = m_Nodes.Count - 1; i >= 0; i--) {
                m_Node = m_Nodes[i];
                m_Node.Used = false;
                m_Node.ID = temp;
                m_Node.Msg = temp;
                m_Node.Count = 0;
            }
        }

        public void AddMessage(string msg) {
            m_AddMessage.AddAny(msg);
        }

        public TaskMessages Temp {
            get {
                return m_TempMessage;
            }
        }

        public void AdditionalClear() {
            m_AddMessage.Clear();
        }

        /// <summary>
        /// Example: a node with Msg "&lt;A&gt;" and Count 2 adds "&lt;A&gt;&lt;A&gt;".
        /// </summary>
        void SetConst() {
            Node m_Node;
            int cou = m_Nodes.Count;
            for (int i = 0; i < cou; i++) {
                m_Node = m_Nodes[i];

                if (!m_Node.Used) continue;

                for (int j = m_Node.Count - 1; j >= 0; j--) {
                    m_ConstMessage.AddAnyWithoutTag(m_Node.Msg);
                }
            }
        }

        /// <summary>
        /// Output order is anything added directly to this builder, then the constant parts, then
        /// the task buffer, then the additional segments. The constant text is rebuilt and cleared
        /// on every call, and this builder is always emptied; clear only controls the task and
        /// additional buffers.
        /// </summary>
        public override string ToString(bool clear = true) {

            SetConst();

            string msg = m_SB
                .Append(m_ConstMessage.ToString(true))
                .Append(m_TempMessage.ToString(clear))
                .Append(m_AddMessage.ToString(clear)).ToString();
            Clear();

            return msg;
        }

        public void AddAnyTemp(string str) {
            m_TempMessage.AddAny(str);
        }

        /// <summary>
        /// Resets every buffer and frees all nodes, but leaves the base builder as it is.
        /// </summary>
        public void FullClear() {

            m_ConstMessage.Clear();
            m_TempMessage.Clear();
            m_AddMessage.Clear();
            ClearNodes();
        }
    }

    class GameState : MessageCreatorBase {

        public enum State {
            Free,
            Mission
        }

        State m_State;

        public GameState(int cap) : base(cap) {
        }

        /// <summary>
        /// Replaces the content with a single tag, for example "&lt;Mission&gt;".
        /// </summary>
        public void Set(State state) {
            m_State = state;
            Clear();
            AddAny(m_State.ToString());
        }

        public bool IsState(State statee) {
            return m_State == statee;
        }

        /// <summary>
        /// Reading with clear true empties the tag text while m_State stays. IsState still answers
        /// correctly, but further reads return an empty string until Set runs again.
        /// </summary>
        public override string ToString(bool clear = true) {
            string msg = m_SB.ToString();
            if (clear) Clear();
            return msg;
        }
    }

    class TaskMessages : MessageCreatorBase {
        readonly string
            m_CacheBegin,
            m_CacheComplete,
            m_CacheFail,
            m_CacheRestart
        ;

        const string
            begin = "Begin",
            complete = "Complete",
            fail = "Fail",
            restart = "Restart"
        ;

        /// <summary>
        /// Builds each tagged form, such as "&lt;Complete&gt;", once through the base AddAny, so
        /// the event methods only append a cached string.
        /// </summary>
        public TaskMessages(int capacity) : base(capacity) {

            SetCache(ref m_CacheBegin, begin);
            SetCache(ref m_CacheComplete, complete);
            SetCache(ref m_CacheFail, fail);
            SetCache(ref m_CacheRestart, restart);
        }

        void SetCache(ref string str, string tag) {
            AddAny(tag);
            str = m_SB.ToString();
            Clear();
        }

        public void Begin() {
            m_SB.Append(m_CacheBegin);
        }

        public void Complete() {
            m_SB.Append(m_CacheComplete);
        }

        public void Fail() {
            m_SB.Append(m_CacheFail);
        }

        public void Restart() {
            m_SB.Append(m_CacheRestart);
        }

    }

    /// <summary>
    /// Returns a new, empty dictionary on every call.
    /// </summary>
    class CutsceneData {
        public static Dictionary<Type, string> Get() {
            Dictionary<Type, string> cutsceneMsgByType = new Dictionary<Type, string>();
            return cutsceneMsgByType;
        }
    }

}
