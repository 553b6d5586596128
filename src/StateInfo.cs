/*
 * Holds one state's priority, its transition tables indexed by target state, and its enter, exit
 * and end-check callbacks.
 */
using System;

public class StateInfo
{
    public int priority;
    /// <summary>
    /// Индекс состояния из таблицы состояний, указывает на то, куда членик может перейти.
    /// </summary>
    public int[] priorityTrans;
    public float[] speedTrans;
    public float[] speedAnimTrans;
    /// <summary>
    /// Переход в данное состояние произошел.
    /// </summary>
    public System.Action ActionStart;
    /// <summary>
    /// Выход из состояния произошел.
    /// </summary>
    public System.Action ActionExit;
    /// <summary>
    /// Проверка окончания действия состояния, если -1 действия нет,
    /// если 0 то действия 0 и ниже.
    /// </summary>
    public System.Func<int> CheckActionEnd;

    /// <summary>
    /// Allocates the priority and speed tables at the same length but leaves speedAnimTrans null
    /// until SetSpeeds.
    /// </summary>
    public StateInfo(int p, int count)
    {
        priority = p;
        priorityTrans = new int[count];
        speedTrans = new float[count];
    }

    /// <summary>
    /// Leaves every table null.
    /// </summary>
    public StateInfo(int p)
    {
        priority = p;
    }

    /// <summary>
    /// Stores the given arrays by reference in place of any allocated ones, and returns this so the
    /// call can chain after a constructor.
    /// </summary>
    public StateInfo SetSpeeds(float[] SpeedTrans, float[] SpeedAnimTrans)
    {
        speedTrans = SpeedTrans;
        speedAnimTrans = SpeedAnimTrans;
        return this;
    }
}
