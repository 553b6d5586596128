/*
 * Runs the traffic light phases that gate lane points. On Awake, each TSTrafficLight copies its
 * phase list and linked point references into a TrafficLightInfo and adds it to a static list. On
 * Start, it resolves those references against the main manager, sets up the renderer view and
 * removes itself. TSTrafficLightController takes over the whole list on its Start and counts down
 * each light's timer every frame. When a timer expires, it applies the next phase: red, or a
 * yellow that stops traffic, reserves the linked points with the light's ID, green clears them,
 * and the shader colour is updated.
 */
using System.Collections.Generic;
using System;
using OptimizeOnDistance;
using UnityEngine;
using UnityEngine.Serialization;

namespace TrafficLightSpace
{
    [System.Serializable]
    public class TSLight
    {
        public TrafficLightType lightType;
        /// <summary>
        /// Duration of the phase in seconds, counted down by the controller with
        /// TimeManager.TimeDeltaTime.
        /// </summary>
        public float lightTime = 20;
    }

    [System.Serializable]
    public class TSPointReference
    {
        public int lane; //ссылка на линию
        public int connector; //ссылка на подключение
        public int point; //Ссылка на точку

        public TSLaneInfo lane2; //внутренний интерфейс ссылки на линию
        public TSLaneConnector connector2; //внутренний интерфейс ссылки на подключение
        /// <summary>
        /// The controller reads isConnector, not connector. A value of -1 treats the entry as a
        /// plain lane point; any other value also updates connector2.
        /// </summary>
        public int isConnector;
        public TSPoints point2; //внутренний интерфейс ссылки на точку

        /// <summary>
        /// Resolves the stored indexes into objects on the given manager. A connector of -1 means
        /// point indexes the lane's own points; otherwise the point lies on the lane's connector at
        /// that index.
        /// </summary>
        public void Init(TSMainManager m)
        {
            lane2 = m.lanes[lane];
            if (connector == -1)
            {
                point2 = lane2.Ps[point];
            }
            else
            {
                connector2 = lane2.Cs[connector];
                point2 = connector2.Ps[point];
            }
        }
    }

    //Структура данных для обработки через контроллер
    [System.Serializable]
    public class TrafficLightInfo
    {
        [HideInInspector]
        public VisualTrafficLight View;

        [HideInInspector]
        public int CountLights; //кол-во состояний
        [HideInInspector]
        public int CountPointsNormalLight; //кол-во связанных точек
        /// <summary>
        /// Seconds left in the current phase. It starts at 0, so the first phase is applied on the
        /// controller's first Update.
        /// </summary>
        [HideInInspector]
        public float curTimer; //текущий таймер
        /// <summary>
        /// Index of the next phase to apply, not the one showing; the controller advances it right
        /// after applying a phase.
        /// </summary>
        [HideInInspector]
        public int lightToPlay; //текущее состояние светофора
        /// <summary>
        /// Instance ID of the light's GameObject, written into the reservationID of the points it
        /// blocks.
        /// </summary>
        [HideInInspector]
        public int trafficLightID; //ссылка на светофор в сцене

        public TSLight[] lights;
        public TSPointReference[] pointsNormalLight;
        [HideInInspector]
        public TrafficLightType CurLightType; //текущее состояние светофора
        public bool yellowLightsStopTraffic = true; //должны ли жёлтые светофоры останавливать трафик
    }

    public class VisualTrafficLight
    {
        public byte EnabledRenderer;
        private const string ShaderPropertyName = "_TypeColor";
        public Material material;
        /// <summary>
        /// The shader property ID is looked up once and shared by all instances.
        /// </summary>
        private static bool initProperty;
        public static int idProperty = 0;
        public RenderData Data;

        public void Init()
        {
            if (!initProperty)
            {
                initProperty = true;
                idProperty = Shader.PropertyToID(ShaderPropertyName);
            }
            // Renderer.material gives this renderer its own material instance, so colour changes
            // affect only this light.
            material = Data.Renderer.material;
            EnabledRenderer = Data.isRenderer;
        }
    }

    [System.Serializable]
    public sealed class TSTrafficLight : MonoBehaviour
    {
        //Ссылка на менеджер (TSManager loader) [Keep Empty]
        public TSMainManager manager;
        public RenderOnDistance Renderer;
        //структура для рендера
        public TrafficLightInfo info;
        //время горения светофора
        [SerializeField]
        public List<TSLight> lights = new List<TSLight>();
        //связанные точки светофора
        public List<TSPointReference> pointsNormalLight = new List<TSPointReference>();
        /// <summary>
        /// Filled in Awake and emptied by the controller's Start. Entries outlive their
        /// TSTrafficLight, which destroys itself in Start.
        /// </summary>
        public static List<TrafficLightInfo> list;
        private bool handedToController;

        private void Awake()
        {
            // A light with no phases removes its whole GameObject and never registers.
            if (lights.Count <= 0)
            {
                Destroy(gameObject);
                return;
            }

            //инициализация для контроллера
            info.trafficLightID = gameObject.GetInstanceID();
            info.View = new VisualTrafficLight();
            info.lights = lights.ToArray();
            info.pointsNormalLight = pointsNormalLight.ToArray();
            info.CountLights = info.lights.Length;
            info.CountPointsNormalLight = info.pointsNormalLight.Length;
            info.lightToPlay = 0;
            // Starting at NoLights makes the first phase count as a change, unless that phase is
            // itself NoLights.
            info.CurLightType = TrafficLightType.NoLights;

            if (list == null)
                list = new List<TrafficLightInfo>(200);
            list.Add(info);
        }

        private void OnDestroy()
        {
            // Removes the entry only while this component still owns it; after Start the info
            // belongs to the controller.
            if (list != null && !handedToController)
                list.Remove(info);
        }

        [ContextMenu("InitRenderer")]
        private void InitRenderer()
        {
            if (Renderer == null)
            {
                Renderer = GetComponentInChildren<RenderOnDistance>();
            }
        }

        private void Start()
        {
            InitRenderer();
            if (Renderer != null)
            {
                // Render data comes from a child RenderOnDistance if there is one; otherwise a
                // Renderer on this object is used and marked as rendering.
                info.View.Data = Renderer.data == null ? Renderer.GetRenderData() : Renderer.data;
            }
            else
            {
                info.View.Data = new RenderData();
                info.View.Data.Renderer = GetComponent<Renderer>();
                info.View.Data.isRenderer = 1;
            }
            
            for (int i = 0; i < info.CountPointsNormalLight; i++)
            {
                // Points are resolved against the singleton manager, not the manager field.
                info.pointsNormalLight[i].Init(MonoSingleton<TSMainManager>.I);
            }
            info.View.Init();
            // Set before the self-destroy so that OnDestroy leaves the entry in the list.
            handedToController = true;
            Destroy(this);
        }

        public void AddLight(TrafficLightType type, float time)
        {
            // Appends a phase to info.lights only and leaves the lights list untouched, so this
            // has to run after Awake has built info.
            List<TSLight> l = new List<TSLight>(info.lights);
            TSLight obj = new TSLight();
            obj.lightType = type;
            obj.lightTime = time;
            l.Add(obj);
            info.lights = l.ToArray();
            info.CountLights = info.lights.Length;
        }
    }


    /// <summary>
    /// Optimization Full Class
    /// </summary>
    public sealed class TSTrafficLightController : MonoBehaviour
    {
        private TrafficLightInfo[] Lights;
        private TrafficLightInfo tli;
        private TSLight tsl;
        private int count;

        private void Start()
        {
            // Takes every registered light. The info objects are shared with their components, so
            // fields filled in those components' Start still reach the controller.
            Lights = TSTrafficLight.list.ToArray();
            TSTrafficLight.list.Clear();
            count = Lights.Length;
        }

        private void Update()
        {
            for (int i = 0; i < count; i++)
            {
                tli = Lights[i];
                // A phase change happens on the first frame after its time runs out; the overshoot
                // is not carried into the next phase.
                if (tli.curTimer <= 0)
                {
                    //переключаемся на следующую фазу
                    tsl = tli.lights[tli.lightToPlay];
                    // Consecutive phases of the same type are not re-applied and their times
                    // simply add up: R28 followed by R28 holds red for 56 s.
                    if (tli.CurLightType != tsl.lightType)
                    {
                        tli.CurLightType = tsl.lightType;
                        //Зелёный
                        if (tli.CurLightType == TrafficLightType.Green)
                        {
                            // Green frees every linked point and connector, whoever had reserved
                            // them.
                            for (int j = 0; j < tli.CountPointsNormalLight; j++)
                            {
                                TSPointReference point = tli.pointsNormalLight[j];
                                if (point.isConnector == -1)
                                {
                                    point.point2.reservationID = 0;
                                }
                                else
                                {
                                    point.point2.reservationID = 0;
                                    point.connector2.connectorReservedByTrafficLight = false;
                                }
                            }
                        }
                        //Красный
                        else if (tli.CurLightType == TrafficLightType.Red)
                        {
                            // Red blocks the points with this light's ID; on connectors it also
                            // flags the connector and clears carwhoReserved. A yellow with
                            // yellowLightsStopTraffic does the same. A yellow without it changes
                            // no reservations, so traffic keeps the state of the phase before it.
                            for (int j = 0; j < tli.CountPointsNormalLight; j++)
                            {
                                TSPointReference point = tli.pointsNormalLight[j];
                                point.point2.reservationID = tli.trafficLightID;
                                if (point.isConnector != -1)
                                {
                                    point.connector2.connectorReservedByTrafficLight = true;
                                    point.point2.carwhoReserved = null;
                                }
                            }
                        }
                        //Если жёлтый и надо остановить автотранспорт
                        else if (tli.yellowLightsStopTraffic)
                        {
                            for (int j = 0; j < tli.CountPointsNormalLight; j++)
                            {
                                
                                TSPointReference point = tli.pointsNormalLight[j];
                                point.point2.reservationID = tli.trafficLightID;
                                if (point.isConnector != -1)
                                {
                                    point.connector2.connectorReservedByTrafficLight = true;
                                    point.point2.carwhoReserved = null;
                                }
                            }
                        }
                        //меняем цвет светофора
                        if (tli.View.EnabledRenderer != tli.View.Data.isRenderer)
                        {
                            tli.View.EnabledRenderer = tli.View.Data.isRenderer;
                        }

                        if (tli.View.EnabledRenderer == 1)
                        {
                            tli.View.material.SetInt(VisualTrafficLight.idProperty, (int)tli.CurLightType);
                        }
                    }
                    //устанавливаем новое значение на проигрование
                    tli.lightToPlay = (tli.lightToPlay + 1) == tli.CountLights ? 0 : (tli.lightToPlay + 1);
                    //сбрасываем таймер
                    tli.curTimer = tsl.lightTime;
                }
                else
                {
                    //убираем время
                    tli.curTimer -= TimeManager.TimeDeltaTime;
                }
            }
        }
    }
}
