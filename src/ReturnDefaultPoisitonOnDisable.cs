/*
 * Records each listed child's local position in Awake and puts every child back there whenever
 * this component is disabled.
 */
using UnityEngine;
public class ReturnDefaultPoisitonOnDisable : MonoBehaviour
{
    [SerializeField]
    Transform[] m_Children;
    private Vector3[] m_LocPoses;
    private void Awake()
    {
        int count = m_Children.Length;
        m_LocPoses = new Vector3[count];
        for (int i = 0; i < m_LocPoses.Length; i++)
        {
            m_LocPoses[i] = m_Children[i].localPosition;
        }
    }
    private void OnDisable()
    {
        // Indices pair with the array filled in Awake, so the children array must keep its length
        // after Awake.
        for (int i = 0; i < m_Children.Length; i++)
        {
            m_Children[i].localPosition = m_LocPoses[i];
        }
    }
}
