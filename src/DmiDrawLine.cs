/*
 * Spawns points along the segment between two transforms. DrawLine checks the inputs, and
 * StartDraw places prefab clones, or empty objects named pointNames, under putPointsHere at every
 * createPointAfterDistance from the start point. The last point is clamped onto the end point, and
 * one extra object is placed on the start point itself.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class DmiDrawLine : MonoBehaviour
{
    private float x0, y0, z0;
    private float x1, y1, z1;
    private float xr, yr, zr;
    private float pos0, pos1;
    private int xplus, yplus, zplus;
    private int needPlus;
    private float countPosFloat;
    private int countPosInt;
    public Transform lineStartPoint;
    public Transform lineEndPoint;
    // пройденная дистанция для создания точки
    public float createPointAfterDistance;
    
    public string pointNames;

    // объект в который записываются созданные обьекты prefab или точка
    public GameObject putPointsHere;

    public GameObject prefab;

    public void DrawLine()
    {
        Debug.Log("LINEDRAW: start script");
        //проверяем заполнены ли поля
        if (lineStartPoint == null || lineEndPoint == null || putPointsHere == null || createPointAfterDistance == 0)
        {
            Debug.Log("LINEDRAW: pls enter valid Data");
            return;
        }

        CheckXYZ();
    }

    void CheckXYZ()
    {
        StartDraw();
    }

    void StartDraw()
    {
        // countPosInt, which this branch feeds, is used only for the log message below.
        if (pos0 < pos1)
        {
            countPosFloat = (pos1 - pos0) / createPointAfterDistance;
            needPlus = 1;
        }
        else if (pos0 > pos1)
        {
            countPosFloat = (pos0 - pos1) / createPointAfterDistance;
            needPlus = -1;
        }

        var originDistance =
            (lineEndPoint.transform.position - lineStartPoint.transform.position).magnitude;

        var normilize =
            (lineEndPoint.transform.position - lineStartPoint.transform.position).normalized;

        countPosInt = (int) countPosFloat;
        // для проверки
        Debug.Log("LINEDRAW: need draw lines = " + (countPosInt));

        GameObject go;
        if (prefab == null)
        {
            go = new GameObject(pointNames);
        }
        else
        {
            go = Instantiate(prefab);
        }

        go.transform.SetParent(putPointsHere.transform);
        go.transform.position = lineStartPoint.position;

        // Rounds up: distance 10 and step 3 give 3, then 4 because 9 < 10, so points go at 3, 6, 9
        // and 10.
        int optimalIterations = (int)(originDistance / createPointAfterDistance);
        
        if (optimalIterations * createPointAfterDistance < originDistance)
        {
            optimalIterations++;
        }

        for (int i = 0; i < optimalIterations; i++)
        {
            GameObject currentprefab;

            // если префаб пуст то будут создаватся просто пустые обьекты
            if (prefab == null)
            {
                currentprefab = new GameObject(pointNames);
            }

            //если заполнен то создаем точку префаба
            else
            {
                currentprefab = Instantiate(prefab);
            }

            // устанавливаем префабу родительский обьект
            currentprefab.transform.SetParent(putPointsHere.transform);

            currentprefab.transform.position =
                lineStartPoint.transform.position + normilize * Mathf.Min(createPointAfterDistance * (i + 1), originDistance);
        }

        Debug.Log("LINEDRAW: DONE");
    }
}
