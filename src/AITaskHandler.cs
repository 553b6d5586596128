/*
 * Keeps a component-held list of AiTask objects and gives each newly added task an increasing ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AITaskHandler : MonoBehaviour
{
    private AiTask currentTask;
    private int maxID = 0;
    private List<AiTask> taskList = new List<AiTask>(5);

    public int Count
    {
        get { return taskList.Count; }
    }

    public void Add(AiTask item)
    {
        if(item != null)
        {
            // A task whose ID is -1 is added and numbered even if it is already listed; any other
            // task is added only if it is not yet in the list.
            if(item.ID == -1 || !taskList.Contains(item))
            {
                item.ID = maxID;
                maxID++;
                taskList.Add(item);
            }
        }
    }

    public void Clear()
    {
        taskList.Clear();
        // Resetting maxID restarts numbering at 0, so new IDs can match those of earlier tasks.
        maxID = 0;
    }

    public bool Contains(AiTask item)
    {
        return taskList.Contains(item);
    }

    public bool Remove(AiTask item)
    {
        return taskList.Remove(item);
    }
}
