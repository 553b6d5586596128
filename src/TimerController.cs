/*
 * Runs delayed one-shot callbacks. AddTimer stores a node with a target duration and returns an
 * integer ID; Update adds scaled or unscaled frame time to each node, and once a node's elapsed
 * time reaches its target it is removed and invoked. Callers keep the ID to change or cancel the
 * timer through UpdateTimer and StopTimer, and the static wrappers hand back NULL_ID when Can is
 * false. DeepPauseTimers freezes all timers by making Update skip its work.
 */
using System.Collections.Generic;

public class TimerController : MonoSingleton<TimerController>, ITimer
{
    private class Node
    {
        public float Timer, CounterTimer;
        public System.Action ActionOn;
        public bool UnscaleTime;
        public int ID;
    }

    public const int NULL_ID = -1;
    private List<Node> ListOfTimers = new List<Node>(30);
    private Node tempNode;
    private int maxID = NULL_ID;
    private bool deepPaused;
    private float deepPauseBeginTime;

    public int GetNullID => NULL_ID;

    public void DeepPauseTimers(bool deepPause)
    {
        if (deepPaused == deepPause)
            return;

        deepPaused = deepPause;
    }

    public static int StaticAddTimer(float timer, System.Action act, bool unscale = false)
    {
        return Can ? m_I.AddTimer(timer, act, unscale) : NULL_ID;
    }

    public static void StaticUpdateTimer(ref int num, float newTime, System.Action act, bool unscale = false, bool resetCurTime = true, bool createIfNone = false)
    {
        if (Can)
            m_I.UpdateTimer(ref num, newTime, act, unscale, resetCurTime, createIfNone);
        else
            num = NULL_ID;
    }

    public static void StaticStopTimer(ref int num)
    {
        if (Can)
            m_I.StopTimer(ref num);
        else
            num = NULL_ID;
    }

    public int AddTimer(float timer, System.Action act, bool unscale = false)
    {
        if (act == null)
            return NULL_ID;

        tempNode = new Node()
        {
            Timer = 0,
            ActionOn = act,
            UnscaleTime = unscale,
            CounterTimer = timer,
            ID = (maxID + 1) == NULL_ID ? 0 : maxID += 1,
        };
        ListOfTimers.Add(tempNode);
        return tempNode.ID;
    }

    public void StopTimer(ref int num)
    {
        if (num != NULL_ID)
        {
            for (int i = ListOfTimers.Count - 1; i >= 0; --i)
            {
                tempNode = ListOfTimers[i];
                if (tempNode.ID == num)
                {
                    if (tempNode.ID == maxID)
                        maxID--;

                    ListOfTimers.RemoveAt(i);
                    break;
                }
            }
        }

        num = NULL_ID;
    }

    /// <summary>
    /// Finds the timer by ID and rewrites it in place, keeping its ID. A null act stops the timer;
    /// an ID not in the list is replaced by a new timer only when createIfNone is set, and
    /// otherwise num becomes NULL_ID. With resetCurTime false the elapsed time is kept, so 1.5 s
    /// elapsed and a newTime of 2 fires after 0.5 s more.
    /// </summary>
    public void UpdateTimer(ref int num, float newTime, System.Action act, bool unscale = false, bool resetCurTime = true, bool createIfNone = false)
    {
        if (num == NULL_ID && !createIfNone)
            return;

        bool nullAction = act == null;
        if (nullAction)
            StopTimer(ref num);
        else
        {
            for (int i = ListOfTimers.Count - 1; i >= 0; --i)
            {
                tempNode = ListOfTimers[i];
                if (tempNode.ID == num)
                {
                    tempNode.ActionOn = act;
                    tempNode.UnscaleTime = unscale;
                    tempNode.CounterTimer = newTime;
                    if (resetCurTime)
                        tempNode.Timer = 0;
                    return;
                }
            }
        }

        if (createIfNone && !nullAction)
            num = AddTimer(newTime, act, unscale);
        else
            num = NULL_ID;
    }

    void Update()
    {
        if (deepPaused)
            return;

        var dt = UnityEngine.Time.deltaTime;
        var dut = UnityEngine.Time.unscaledDeltaTime;
        for (int i = ListOfTimers.Count - 1; i >= 0; --i)
        {
            tempNode = ListOfTimers[i];
            // The check runs before time is added, so a timer fires on the first Update after its
            // elapsed time reaches the target; a zero-length timer fires on the next frame.
            if (tempNode.CounterTimer <= tempNode.Timer)
            {
                // The node is removed before its callback so the callback may add or stop timers;
                // if the list shrank, i is clamped to stay in range, and timers appended by the
                // callback sit above i and wait for the next frame.
                ListOfTimers.RemoveAt(i);
                if (tempNode.ActionOn != null)
                    tempNode.ActionOn();
                if (i > ListOfTimers.Count)
                    i = ListOfTimers.Count;
            }
            else
                tempNode.Timer += tempNode.UnscaleTime ? dut : dt;
        }
    }

    protected override void Destroy()
    {
        // Pending callbacks are dropped without running.
        ListOfTimers.Clear();
    }
}
