/*
 * Instantiates one prefab at each of a set of points, parents every copy to this object and runs a
 * list of inspector-assigned commands on each copy. Points come from the serialized transforms, or
 * from the child transforms when that array is empty. They are read into a position and rotation
 * cache only once. Spawning happens on Awake or Start depending on two flags, or whenever Spawn is
 * called.
 */
using UnityEngine;


//Спавним группу объектов, для одной точки или для позиции объекта, пример - когда нужно создать префаб и убить его почти синхронно, и не огружая карту
public class BatchSpawnerBase : MonoBehaviour
{
    [System.Serializable]
    protected class PositionsAndRotations
    {
        public Vector3 Position;
        public Quaternion Rotation;

        public PositionsAndRotations(Vector3 pos, Quaternion rot)
        {Position = pos;Rotation = rot;}
    }



    [SerializeField]
    protected GameObject m_Object;//то, что спавним
    [SerializeField]
    private bool m_AwakeSpawn;
    [SerializeField]
    private bool m_StartSpawn;
    [SerializeField]
    protected IICommand[] m_Commands;//команды при спауне
    [SerializeField]
    protected Transform[] m_Positions;


    /// <summary>
    /// Holds only the result of the last command run on the last spawned object.
    /// </summary>
    protected bool m_CommandExecution;
    protected Transform parent;//место, куда все поспавню, оазду у объекта

    //ДЛя оптимизации, берем позиции и рототаионы один раз
    protected PositionsAndRotations[] m_InnerPositionsAndRotations;


    #region UNITY
    private void Awake()
    {
        if (m_AwakeSpawn)
        {
            Spawn();
        }
    }
    private void Start()
    {
        // The Awake flag takes precedence, so a component with both flags set spawns once, not
        // twice.
        if (!m_AwakeSpawn && m_StartSpawn)
        {
            Spawn();
        }
    }
    #endregion


    public virtual void Spawn()
    {
        parent = transform;

        // Child transforms are read only when no points were assigned. Objects spawned later also
        // become children, but they are not picked up, because the array is no longer empty.
        if(m_Positions.Length == 0)
            GetChildPositions();

        CreatePositionsAndRotations();

        for (int i = 0; i < m_InnerPositionsAndRotations.Length; i++)
        {
            var obj = Object.Instantiate(m_Object, m_InnerPositionsAndRotations[i].Position, m_InnerPositionsAndRotations[i].Rotation);
            obj.transform.parent = parent;

            //Дополнительные комманды после спавна объекта
            //Например - smoke, LifeController
            for (int j = 0; j < m_Commands.Length; j++)
            {
                m_CommandExecution = m_Commands[j].GetExecutor().Execute(obj);
            }
        }
    }

    [ContextMenu("GetChildPositions")]
    //Ищет точкт в дочерных обхектах
    protected void GetChildPositions()
    {
        var parent = transform;
        var childCount = parent.childCount;
        m_Positions = new Transform[childCount];

        for (int i = 0; i < childCount; i++)
            m_Positions[i] = parent.GetChild(i);
    }
    //СОздает массив позиции и поворотов, нужен для оптимизации, чтобы 1 раз брать позиции и повороты у objec
    protected void CreatePositionsAndRotations()
    {
        // Once built, the cache is kept, so moving the point transforms or changing m_Positions
        // later does not affect further Spawn calls. Null points fall back to the origin and the
        // identity rotation.
        if (m_InnerPositionsAndRotations != null)
            return;

        m_InnerPositionsAndRotations = new PositionsAndRotations[m_Positions.Length];
        for (int i = 0; i < m_Positions.Length; i++)
        {
            m_InnerPositionsAndRotations[i] = new PositionsAndRotations(
                m_Positions[i] != null ? m_Positions[i].position : Vector3.zero,
                m_Positions[i] != null ? m_Positions[i].rotation : Quaternion.identity
                );
        }
    }
}
