/*
 * A pedestrian that walks the lanes of MetaLanesController. Info holds its lane, the point it walks
 * to and the direction along the lane. Each time its AI reaches that point, GoNext aims it at the
 * next one; at a lane end it takes one of the end's links, or turns back when there is none. While
 * IgnoreWalking is set (a fight leads the AI) or the component is disabled (in a vehicle), reached
 * points are left alone.
 */
using UnityEngine;

public class WalkerController : MonoBehaviour
{
    [SerializeField]
    private CharacterInfo m_Character;

    [SerializeField]
    private ImprovedAICharacterControl m_AI;

    /// <summary>
    /// Полоса, точка, к которой идём, и направление по полосе
    /// </summary>
    public WalkerDirectionInfo Info;

    /// <summary>
    /// Не ходить по полосам (AI ведёт кто-то другой, например бой)
    /// </summary>
    public bool IgnoreWalking;

    public CharacterInfo Character { get { return m_Character; } }

    public ImprovedAICharacterControl AI { get { return m_AI; } }

    private void Awake()
    {
        if (m_Character == null)
            m_Character = GetComponent<CharacterInfo>();
        if (m_AI == null)
            m_AI = GetComponentInChildren<ImprovedAICharacterControl>(true);
    }

    private void OnEnable()
    {
        m_AI.WasReachedTarget += OnReachedPoint;
    }

    private void OnDisable()
    {
        m_AI.WasReachedTarget -= OnReachedPoint;
    }

    private void OnReachedPoint()
    {
        if (!IgnoreWalking)
            GoNext();
    }

    /// <summary>
    /// Поставить пешехода на точку полосы (включить, оживить) и отправить к основной задаче
    /// </summary>
    public void SetOnLane(WalkerDirectionInfo info)
    {
        Info = info;
        Vector3 pos = info.lane.points[info.curPoint];
        int next = NextPoint(info.lane, info.curPoint, info.inverseDirection);
        Vector3 dir = info.lane.points[next] - pos;
        dir.y = 0f;
        Quaternion rot = dir.sqrMagnitude > 0f ? Quaternion.LookRotation(dir) : transform.rotation;

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        m_Character.Character.SetDefault(pos, rot);
        m_AI.WarpCharacter(pos);
        if (m_Character.NPC_AI != null)
            m_Character.NPC_AI.GoRelevant();
    }

    /// <summary>
    /// Идти к следующей точке полосы по направлению
    /// </summary>
    public void GoNext()
    {
        LaneController lane = Info.lane;
        if (lane == null || lane.points == null || lane.points.Length == 0)
        {
            MoveNearLane();
            return;
        }
        int next = Info.curPoint + (Info.inverseDirection ? -1 : 1);
        if (next < 0 || next >= lane.points.Length)
        {
            // конец полосы: переход на связанную полосу, иначе разворот
            LaneController.LaneToLane[] links = Info.inverseDirection ? lane.lanesFromStart : lane.lanesFromEnd;
            LaneController.LaneToLane link = links != null && links.Length > 0 ? links[Random.Range(0, links.Length)] : null;
            if (link != null && link.targetLane != null && link.targetLane.points != null && link.targetLane.points.Length > 0)
            {
                lane = link.targetLane;
                next = Mathf.Clamp(link.NumTargetPoint, 0, lane.points.Length - 1);
                Info.lane = lane;
                Info.inverseDirection = next != 0 && next == lane.points.Length - 1;
            }
            else
            {
                Info.inverseDirection = !Info.inverseDirection;
                next = NextPoint(lane, Info.curPoint, Info.inverseDirection);
            }
        }
        Info.curPoint = next;
        m_AI.SetTarget(lane.points[next]);
    }

    /// <summary>
    /// Найти ближайшую точку полос и идти к ней
    /// </summary>
    public void MoveNearLane()
    {
        if (!MetaLanesController.Can)
            return;
        MetaLanesController mlc = MetaLanesController.I;
        Vector3 pos = transform.position;
        float minSqrDist = float.MaxValue;
        LaneController nearLane = null;
        int nearPoint = -1;
        for (int i = 0; i < mlc.CountLanes; i++)
        {
            LaneController lane = mlc.lanes[i];
            if (lane == null || lane.points == null)
                continue;
            for (int j = 0; j < lane.points.Length; j++)
            {
                Vector3 point = lane.points[j];
                float sqrDist = (pos.x - point.x) * (pos.x - point.x) + (pos.y - point.y) * (pos.y - point.y) + (pos.z - point.z) * (pos.z - point.z);
                if (sqrDist < minSqrDist)
                {
                    minSqrDist = sqrDist;
                    nearLane = lane;
                    nearPoint = j;
                }
            }
        }
        if (nearLane == null)
            return;
        Info.lane = nearLane;
        Info.curPoint = nearPoint;
        m_AI.SetTarget(nearLane.points[nearPoint]);
    }

    private static int NextPoint(LaneController lane, int point, bool inverse)
    {
        return Mathf.Clamp(point + (inverse ? -1 : 1), 0, lane.points.Length - 1);
    }
}
