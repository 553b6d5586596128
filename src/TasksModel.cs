/*
 * Plain data for one task, filled by TasksControl and displayed by TasksView.
 */
using UnityEngine;

public class TasksModel
{
    public int ID;
    public string Description;
    public int Type;
    public int Reward;
    public int duration;
    public bool isComplete;
}
