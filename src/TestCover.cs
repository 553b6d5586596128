/*
 * Holds a cover's left and right CoverAngle points and picks transforms by distance. Awake adds
 * left, then right, to both lists, so an index that GetClosest finds in the transforms selects the
 * CoverAngle at the same index.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestCover : MonoBehaviour {
    [SerializeField] private CoverAngle m_Left;
    [SerializeField] private CoverAngle m_Right;
    private List<Transform> AnglesTransform = new List<Transform>();
    private List<CoverAngle> Angles = new List<CoverAngle>();

    private void Awake() {
        AnglesTransform = new List<Transform>();
        Angles = new List<CoverAngle>();
        Angles.Add(m_Left);
        Angles.Add(m_Right);
        AnglesTransform.Add(m_Left.transform);
        AnglesTransform.Add(m_Right.transform);
    }

    /// <summary>
    /// Returns the component's own lists, not copies.
    /// </summary>
    public List<CoverAngle> GetAngles(out List<Transform> anglesTransform) {
        anglesTransform = AnglesTransform;
        return Angles;
    }

    public delegate bool MathMethod(float a, float b);
    public static bool Less(float a, float b) {
        return a < b;
    }
    public static bool High(float a, float b) {
        return a > b;
    }
    /// <summary>
    /// The comparison is strict, so ties keep the earlier index. For distances 5, 2, 2, Less gives
    /// 1 and High gives 0.
    /// </summary>
    public static int GetClosest(Transform you, List<Transform> covers, MathMethod mm) {
        if (covers.Count <= 0) {
            return -1;
        }
        var res = 0;
        var dist = Vector3.Distance(you.position, covers[0].position);
        for (int i = 1; i < covers.Count; i++) {
            var d = Vector3.Distance(you.position, covers[i].position);
            if (mm(d, dist)) {
                dist = d;
                res = i;
            }
        }
        return res;
    }
}
