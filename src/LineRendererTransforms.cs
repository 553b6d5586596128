/*
 * Draws a line through a set of transforms by copying their world positions into the line renderer
 * in LateUpdate, after they have moved for the frame.
 */
using UnityEngine;
public class LineRendererTransforms : MonoBehaviour
{
    LineRenderer m_LineRenderer;
    [SerializeField]
    Transform[] m_PointsTr;
    Vector3[] m_PointsV3 = new Vector3[0];
    bool IsInited
    {
        get { return m_LineRenderer != null; }
    }
    private void Awake()
    {
        m_LineRenderer = GetComponent<LineRenderer>();
        // The buffer size and point count are fixed here from the array length.
        m_PointsV3 = new Vector3[m_PointsTr.Length];
        m_LineRenderer.positionCount = m_PointsTr.Length;
    }
    private void LateUpdate()
    {
        if (!IsInited) return;
        for (int i = 0; i < m_PointsV3.Length; i++)
        {
            m_PointsV3[i] = m_PointsTr[i].position;
        }
        m_LineRenderer.SetPositions(m_PointsV3);
    }
}
