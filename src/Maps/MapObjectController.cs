/*
 * Drives every registered map object each frame. MapObject instances register through the static
 * methods, which hold them in a static list until the singleton's Start moves them into its own
 * list. In LateUpdate it reads the player's position and the view target's rotation, packs them
 * with the priority threshold and the map-to-minimap ratio into a MapInfo, and hands that to each
 * object's ManualUpdate. It then places and turns the player arrow on both the big map and the
 * minimap. Active toggles this object, the icon root and the minimap UI together.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Maps
{
    public class MapObjectController : MonoSingleton<MapObjectController>
    {
        public const float SIZE_MINIMAP = 100f;
        #region MANAGER
        /// <summary>
        /// Both roots return null when no instance exists. AnimationIcon parents new icons under
        /// them.
        /// </summary>
        public static Transform MapIconsRoot { get { return (I == null) ? null : I.mapIconsRoot; } }
        public static RectTransform MinimapIconsRoot { get { return (I == null) ? null : I.m_UIMiniMap.MinimapIconsRoot; } }
        private static void ClearBeforeInitList() { if (m_BeforeInitRegstry != null) m_BeforeInitRegstry.Clear(); }
        public static void Static_Registry(MapObject obj)
        {
            // Until the instance can accept them, objects wait in m_BeforeInitRegstry, which is
            // created on first use with room for 20.
            if (Can) m_I.Registry(obj);
            else
            {
                if (m_BeforeInitRegstry == null)
                    m_BeforeInitRegstry = new List<MapObject>(20);
                m_BeforeInitRegstry.Add(obj);
            }
        }
        public static void Static_Unregistry(MapObject obj)
        {
            // Before initialization, unregistering only drops the object from the waiting list, so
            // an object destroyed early is never registered.
            if (Can) m_I.Unregistry(obj);
            else
                if (m_BeforeInitRegstry != null)
                m_BeforeInitRegstry.Remove(obj);
        }

        #endregion

        [SerializeField]
        private float                                               m_SizeMiniMap = SIZE_MINIMAP;
        [SerializeField]
        private UIMiniMap                                           m_UIMiniMap;
        [SerializeField]
        private Camera                                              MiniMapCamera;
        [SerializeField]
        private TypeMiniMap                                         m_TypeMiniMap;
        public Transform                                            mapIconsRoot;
        public Transform                                            playerMapArrow;
        private Vector3                                             m_PlayerMapArrowStartScale;
        private List<MapObject>                                     m_ListMapObjects = new List<MapObject>(100);
        /// <summary>
        /// An object passes the priority test only when its Priority is strictly greater than this
        /// value, so the default -1 lets through every priority of 0 or more.
        /// </summary>
        private int                                                 disablePriority = -1;
        private ITransform                                          m_Target;
        private ITransform                                          m_TargetPlayer;
        //Кэш объектов созданных до инициализации текущего класса 
        private static List<MapObject>                              m_BeforeInitRegstry;

        public void SetTarget(ITransform target) { m_Target = target; }
        public void SetTargetPlayer(ITransform targetPlayer) { m_TargetPlayer = targetPlayer; }
        public void Active(bool state)
        {
            this.gameObject.SetActive(state);
            mapIconsRoot.gameObject.SetActive(state);
            m_UIMiniMap.SetActive(state);
        }

        public void IconsLessThanPriority(PriorityMapIcon priority)
        {
            disablePriority = (int)priority;
        }
        public void IconsLessThanPriority(int priority)
        {
            disablePriority = priority;
        }
        public void Registry(MapObject obj)
        {
            // Duplicates are ignored, which keeps Start's transfer harmless if an object is
            // already registered.
            for (int i = m_ListMapObjects.Count - 1; i >= 0; i--)
                if (m_ListMapObjects[i] == obj) return;
            m_ListMapObjects.Add(obj);
        }
        public void Unregistry(MapObject obj)
        {
            if (obj == null) return;
            for (int i = m_ListMapObjects.Count - 1; i >= 0; i--)
                if (m_ListMapObjects[i] == obj)
                {
                    // Reset hides the object's icons and clears its info before it leaves the
                    // list.
                    obj.Reset();
                    m_ListMapObjects.RemoveAt(i);
                    break;
                }
        }
        private float RatioSizeMapToMiniMap()
        {
            float d = MiniMapCamera.orthographicSize;
            // Ratio of minimap size to the camera's orthographic size, e.g. 100 / 50 = 2. A
            // near-zero size returns 100 instead of dividing by it.
            if (d > 0.00001f) return SIZE_MINIMAP / d;
            return SIZE_MINIMAP;
        }
        private void ManualUpdate()
        {
            //Позиция игрока и точка направления взгляда
            Vector3 pos1;
            Quaternion rotPlayer;
            // pos1 is the player's position, and only the rotation of m_Target is used, as the
            // view direction. Both targets must be set before the first LateUpdate.
            m_TargetPlayer.GetInfo(out pos1, out rotPlayer);
            Vector3 pos2;
            Quaternion rot2;
            m_Target.GetInfo(out pos2, out rot2);
            //Для каждого объекта меняем координаты
            MapInfo mapInfo = new MapInfo(m_TypeMiniMap, disablePriority, pos1, rot2, RatioSizeMapToMiniMap(), m_SizeMiniMap);
            MapObject curObj;
            // Walking backwards lets RemoveAt drop entries without skipping the next one.
            for (int i = m_ListMapObjects.Count - 1; i >= 0; i--)
            {
                curObj = m_ListMapObjects[i];
                if (curObj == null)
                {
                    //Для пропадания
                    m_ListMapObjects.RemoveAt(i);
                }
                else
                    m_ListMapObjects[i].ManualUpdate(mapInfo);
            }
            //Поворот стрелочки в центре миникарты
            pos1.y = playerMapArrow.transform.position.y;
            // The big-map arrow moves to the player's x and z but keeps its own height.
            playerMapArrow.transform.position = pos1;
            Vector3 curRotate = rotPlayer.eulerAngles;     
            // The minimap arrow turns by the view yaw minus the player yaw. For example, a view of
            // 90° and a player yaw of 30° give 60° about z.
            m_UIMiniMap.PlayerMinimapArrow.localRotation = Quaternion.Euler(0, 0, rot2.eulerAngles.y - curRotate.y);
            // The world arrow lies flat (90° about x) and spins with the negative player yaw. Its
            // scale is the big map's scale factor times the scale it had at Start.
            playerMapArrow.localRotation = Quaternion.Euler(90, 0, -curRotate.y);
            playerMapArrow.localScale = MonoSingleton<NewMapController>.I.mapScaleFactor * m_PlayerMapArrowStartScale;
        }   
        protected override void Validate()
        {
            this.FindExclusiveObject(ref m_UIMiniMap);
        }
        protected override void OnAwake()
        {

        }
        void Start()
        {
            // The arrow's starting scale is kept as the base for per-frame scaling; without an
            // arrow, a scale of one is stored.
            m_PlayerMapArrowStartScale = playerMapArrow == null ? TransUtil.V3One : playerMapArrow.localScale;
            if (m_BeforeInitRegstry != null)
            {
                // Objects registered before this Start are moved into the list, and the waiting
                // list is then cleared.
                for (int i = m_BeforeInitRegstry.Count - 1; i >= 0; i--)
                {
                    Registry(m_BeforeInitRegstry[i]);
                }
                ClearBeforeInitList();
            }
        }
        void LateUpdate()
        {
            ManualUpdate();
        }
        protected override void Destroy()
        {
            // The waiting list is static, so it is cleared here so that no stale entries carry
            // over to a later instance.
            ClearBeforeInitList();
        }
    }
}
