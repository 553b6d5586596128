using UnityEngine;
using System.Collections.Generic;

public class MultitargetPointer : MonoBehaviour
{

    public static MultitargetPointer I;

    [SerializeField] private GameObject prefabArrow;
    [SerializeField] private List<Transform> targets = new List<Transform>(10);
    List<Transform> arrows = new List<Transform>(10);
    List<Vector3> displacement = new List<Vector3>(10);
    /// <summary>
    /// Compared against the squared distance, so the default 25 shows arrows within 5 units of
    /// basePos.
    /// </summary>
    [SerializeField] private float dist = 25;

    [SerializeField] private Transform FLCam;
    Camera FLC;
    public Transform basePos;

    // временные
    Renderer[] tempRens;
    float[] tempY;

    void Awake()
    {
        I = this;
    }

    void Start()
    {
        FLC = FLCam.GetComponent<Camera>();
        CheckArrowCount();
        UpdateDisplacement();
    }

    public void AddTarget(Transform targ)
    {
        targets.Add(targ);
        CheckArrowCount();
        UpdateDisplacement();
    }

    public void AddTargets(Transform[] targ)
    {
        targets.AddRange(targ);
        CheckArrowCount();
        UpdateDisplacement();
    }

    public void ClearTargets()
    {
        targets.Clear();
        foreach (Transform child in arrows)
        {
            // Arrows go back to the pool and the list is emptied; the next AddTarget spawns new
            // ones.
            child.Recycle();
        }
        arrows.Clear();
    }

    public void RemoveTarget(Transform targ)
    {
        targets.Remove(targ);
        UpdateDisplacement();
    }

    public void RemoveTargets(Transform[] targ)
    {
        for (int i = 0; i < targ.Length; i++)
        {
            var index = targets.IndexOf(targ[i]);
            if (index != -1)
            {
                targets.RemoveAt(index);
            }
        }
        UpdateDisplacement();
    }

    void CheckArrowCount()
    {
        // Only grows the arrow list; the removal methods leave arrows in place and LateUpdate
        // hides the surplus.
        while (targets.Count > arrows.Count)
        {
            arrows.Add(ObjectPoolExtensions.Spawn(prefabArrow, TransUtil.V3Zero, Quaternion.Euler(-90f, 0, 0), transform).transform);
        }
    }

    void UpdateDisplacement()
    {
        while (displacement.Count < targets.Count)
        {
            displacement.Add(new Vector3());
        }
        for (int i = 0; i < targets.Count; i++)
        {
            tempRens = targets[i].GetComponentsInChildren<Renderer>();
            tempY = new float[tempRens.Length];
            for (int j = 0; j < tempRens.Length; j++)
            {
                // Each renderer gives a height above the target: its bounds centre offset plus 1.2
                // times its half-height plus 0.5. Example: centre 1 above, half-height 1, gives
                // 2.7. Particle renderers get negative infinity so Mathf.Max passes over them.
                tempY[j] = tempRens[j].GetComponent<ParticleSystem>() == null ? (tempRens[j].bounds.center - targets[i].position).y + tempRens[j].bounds.extents.y * 1.2f + 0.5f : -Mathf.Infinity;
            }
            displacement[i] = new Vector3(0, Mathf.Max(tempY), 0);
        }
    }

    void LateUpdate()
    {
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            if (targets[i] == null)
            {
                RemoveTarget(targets[i]);
            }
        }
        for (int i = 0; i < targets.Count; i++)
        {
            if ((targets[i].position - basePos.position).sqrMagnitude < dist)
            {
                arrows[i].position = targets[i].position + displacement[i];
                if (!arrows[i].gameObject.activeSelf)
                {
                    arrows[i].gameObject.SetActive(true);
                }
            }
            else
            {
                if (arrows[i].gameObject.activeSelf)
                {
                    arrows[i].gameObject.SetActive(false);
                }
            }
        }
        for (int i = targets.Count; i < arrows.Count; i++)
        {
            if (arrows[i].gameObject.activeSelf)
            {
                arrows[i].gameObject.SetActive(false);
            }
        }
    }
}
