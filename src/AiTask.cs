/*
 * Pairs an IState with a priority and an ID; Update forwards to the state.
 */
using UnityEngine;

public class AiTask
{
    public IState Task;
    public int Priority;
    public int ID = -1;

    public void Update()
    {
        Task.UpdateState();
    }
}
