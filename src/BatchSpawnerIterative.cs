/*
 * Spawns the cached points one per frame through a coroutine instead of all at once, announcing
 * each object through OnSpawnObj before running the commands. The subclass lets code supply world
 * positions directly. Because the base cache is built only when empty, these positions replace the
 * transform points on the next Spawn.
 */
using UnityEngine;
using System.Collections;
using System;


//Спавним объекты итерационно
public class BatchSpawnerIterative : BatchSpawnerBase
{
    public Action<GameObject> OnSpawnObj; 


    public override void Spawn()
    {
        parent = transform;

        if (m_Positions.Length == 0)
            GetChildPositions();

        CreatePositionsAndRotations();

        StartCoroutine(IterativeSpawn());
    }

    private IEnumerator IterativeSpawn()
    {
        var i = 0;
        while (i < m_InnerPositionsAndRotations.Length)
        {
            var go = Instantiate(m_Object, m_InnerPositionsAndRotations[i].Position, m_InnerPositionsAndRotations[i].Rotation);
            go.transform.parent = parent;

            // Listeners see each object before any command has changed it.
            if(OnSpawnObj != null)
                OnSpawnObj(go);

            //Дополнительные комманды после спавна объекта
            //Например - smoke, LifeController
            for (int j = 0; j < m_Commands.Length; j++)
            {
                m_CommandExecution = m_Commands[j].GetExecutor().Execute(go);
            }

            // The first object appears in the frame Spawn is called and each further one waits a
            // frame, so three points span three frames.
            yield return null;
            i++;
        }
    }
}

public class BatchSpawnerWithPositions : BatchSpawnerIterative
{
    public void SetPosition(Vector3 pos)
    {
        // An array of length one is reused; any other array, or none, is replaced. The rotation is
        // always identity.
        if (m_InnerPositionsAndRotations == null || m_InnerPositionsAndRotations.Length > 1 || m_InnerPositionsAndRotations.Length == 0)
            m_InnerPositionsAndRotations = new PositionsAndRotations[1];

        m_InnerPositionsAndRotations[0] = new PositionsAndRotations(pos, Quaternion.identity);
    }
    public void SetPositions(Vector3[] pos)
    {
        m_InnerPositionsAndRotations = new PositionsAndRotations[pos.Length];
        for (int i = 0; i < pos.Length; i++)
            m_InnerPositionsAndRotations[i] = new PositionsAndRotations(pos[i],Quaternion.identity);
    }
}
