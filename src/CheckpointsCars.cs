using UnityEngine;
using UnityEngine.Events;

public class CheckpointsCars : MonoBehaviour
{
    public event UnityAction Finish;

    private Transform[] points;
    private Transform[] courses;
    private int currentPoint;

    public static CheckpointsCars I;

    private Transform currentCourse;
    [HideInInspector] public TriggerZone MainCheckPoint;

    void Awake()
    {
        I = this;

        courses = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            courses[i] = transform.GetChild(i);
        }

        GetNewCourse();
    }

    public void ActivateMainCheckPoint()
    {
        MainCheckPoint.gameObject.SetActive(true);

        CheckPointArrow.Static_AddTarget(MainCheckPoint.gameObject.transform);
    }

    public void DeactivateMainCheckPoint()
    {
        MainCheckPoint.gameObject.SetActive(false);
    }

    /// <summary>
    /// With three checkpoints, reaching them moves currentPoint from 0 to 1 to 2, showing the next
    /// one each time; the third reach makes it 3, equal to points.Length, so the last marker is
    /// hidden and Finish fires.
    /// </summary>
    public void ReachedActiveMainCheckPoint()
    {
        currentPoint++;

        if (currentPoint < points.Length)
        {
            MainCheckPoint.gameObject.SetActive(false);
            CheckPointArrow.Static_Remove(MainCheckPoint.gameObject.transform);

            MainCheckPoint = points[currentPoint].GetComponent<TriggerZone>();
            ActivateMainCheckPoint();
        }
        else
        {
            MainCheckPoint.gameObject.SetActive(false);
            CheckPointArrow.Static_Remove(MainCheckPoint.gameObject.transform);

            Finish?.Invoke();
        }
    }

    public Transform GetCurrentCheckpoint()
    {
        return points[currentPoint];
    }

    /// <summary>
    /// True both before the first checkpoint is reached (index 0) and after the last one.
    /// </summary>
    public bool IsFinish()
    {
        if (currentPoint >= points.Length || currentPoint == 0)
        {
            return true;
        }
        return false;
    }

    public void GetNewCourse()
    {
        // Shows every checkpoint of the previous course again before a new course is drawn;
        // skipped on the first call from Awake, when points is still null.
        if (points != null)
        {
            for (int i = 0; i < currentCourse.childCount; i++)
            {
                points[i].gameObject.SetActive(true);
            }
        }

        currentPoint = 0;

        int r = Random.Range(0, transform.childCount);
        currentCourse = courses[r];
        currentCourse.gameObject.SetActive(true);

        for (int i = 0; i < transform.childCount; i++)
        {
            if (i != r)
            {
                courses[i].gameObject.SetActive(false);
            }
        }

        MainCheckPoint = currentCourse.GetChild(0).GetComponent<TriggerZone>();
        MainCheckPoint.gameObject.SetActive(false);

        points = new Transform[currentCourse.childCount];
        for (int i = 0; i < currentCourse.childCount; i++)
        {
            points[i] = currentCourse.GetChild(i);

            if (i != 0)
            {
                points[i].gameObject.SetActive(false);
            }
        }
    }

    public float GetTimeToNextCheckPoint()
    {
        if (currentPoint < points.Length && currentPoint != 0)
        {
            // Distance between the previous and current checkpoint divided by 5, so checkpoints
            // 100 units apart give 20.
            return (Vector3.Distance(points[currentPoint - 1].position, points[currentPoint].position)) / 5f;
        }
        return 0f;
    }
}
