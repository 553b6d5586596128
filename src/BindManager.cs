/*
 * Maps an integer type key to one IBind and forwards state numbers to it; the first bind added for
 * a key wins.
 */
using System.Collections.Generic;
using UnityEngine;

public class BindManager {
    Dictionary<int, IBind> m_States = new Dictionary<int, IBind> (10);

    public void Add (int type, IBind bind) {
        if (m_States.ContainsKey (type)) {
            return;
        }
        m_States.Add (type, bind);
    }

    public void SetState (int type, int state) {
        IBind bind;
        if (m_States.TryGetValue (type, out bind)) {
            bind.Bind (state);
        }
    }
}
