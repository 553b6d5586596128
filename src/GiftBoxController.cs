/*
 * Creates gift boxes for IGift targets, tracks which box belongs to which gift, and opens a box
 * when the player taps it. Boxes come from a pool keyed by gift key. Each box is sized and placed
 * from the target's physics info and then recorded in m_Actives. Opening a box activates its gift
 * once and sends the box back to the pool after a per-type delay. Create, open and remove are
 * announced through Events. Every public operation, and Start, initialises lazily, so calls made
 * before Start still work.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GiftBoxController : MonoSingleton<GiftBoxController>
{
    #region DEBUG
#pragma warning disable 0414
    [SerializeField]
    private GameObject m_GO_TEST, m_GIFT_TEST;
    /// <summary>
    /// Editor helper that spawns a default box gift using m_GO_TEST as its station target.
    /// </summary>
    [ContextMenu("Test")]
    void TestCreate()
    {
        if(m_GO_TEST == null)
        {
            return;
        }

        var gift = GetDefaultBoxGift<DefaultGameObjectGift>();
        gift.StationTarget = m_GO_TEST;

        CreateGift(gift);
    }

    [ContextMenu("RemoveTestGift")]
    void RemoveTestGift()
    {
        if (m_GIFT_TEST != null)
        {
            DestroyImmediate(m_GIFT_TEST);
        }
    }
#pragma warning restore 0414
    #endregion

#region GIFT
    [SerializeField]
    private bool m_Stop;

    ///<summary>
    ///1-create 2-remove 3-open
    ///</summary>
    public event Action<Args> Events;

    private void CallEvent(Args args)
    {
        if (Events != null)
        {
            Events(args);
        }
    }

    /// <summary>
    /// Setting Stop also toggles the component, so Update stops polling input. Update disables the
    /// component itself when m_Stop was set in the inspector. Clearing Stop turns it back on.
    /// </summary>
    public bool Stop
    {
        get
        {
            return m_Stop;
        }

        set
        {
            m_Stop = value;
            enabled = !value;
        }
    }

    /// <summary>
    /// Creates a gift of type Box with subtype 0, leaving the target for the caller to set.
    /// </summary>
    public static T GetDefaultBoxGift<T>() where T : BaseGameObjectGift, new()
    {
        var gift = new T();
        gift.GiftType = TypeGift.Box;
        gift.GiftSubType = 0;
        return gift;
    }

    /// <summary>
    /// Event payload. State is one of the three constants below, and Object is the box concerned.
    /// </summary>
    public struct Args
    {
        public int State;
        public GiftBoxContainer Object;

        public bool IsCreate
        {
            get
            {
                return State == CREATE_CONST;
            }
        }

        public bool IsRemove
        {
            get
            {
                return State == REMOVE_CONST;
            }
        }

        public bool IsOpen
        {
            get
            {
                return State == OPEN_CONST;
            }
        }
    }

    public const int CREATE_CONST = 1;
    public const int REMOVE_CONST = 2;
    public const int OPEN_CONST = 3;

    #endregion

    /// <summary>
    /// Reads as false and ignores writes when Can is false.
    /// </summary>
    public static bool Static_Stop
    {
        get
        {
            return Can && I.Stop;
        }
        set
        {
            if(Can)
            {
                I.Stop = value;
            }
        }
    }

    public static GiftBoxContainer Static_CreateGiftBox(IGift target)
    {
        return Can ? I.CreateGift(target) : null;
    }

    public static void Static_OpenGiftBox(GiftBoxContainer box)
    {
        if(Can)
        {
            I.OpenGiftBox(box);
        }
    }

    /// <summary>
    /// Returns null for a null target or when no box can be produced. A successful box is
    /// registered against its gift before the create event fires, so listeners can already see it
    /// as active.
    /// </summary>
    public GiftBoxContainer CreateGift(IGift target)
    {
        if (!m_IsInit)
        {
            Init();
        }

        if(target == null)
        {
            return null;
        }

        var res = InitBox(target);

        if(res != null)
        {
            m_Actives.Add(res, target);
            CallEvent(new Args { State = CREATE_CONST, Object = res });
        }
        else
        {
            Debug.LogError("CreateGiftBox error: box is null");
        }

        return res;
    }

    /// <summary>
    /// The gift is removed from m_Actives before Activation, so a box's gift activates only once.
    /// The box animation and the delayed return to the pool follow either way.
    /// </summary>
    public void OpenGiftBox(GiftBoxContainer box)
    {
        if (!m_IsInit)
        {
            Init();
        }

        if (box == null || box.IsDestroy())
        {
            return;
        }

        var node = GetNode(box.Type);
        // Uses the open delay configured for this box type, or 10 seconds when no node matches.
        float time = node == null ? DEFAULT_DISABLE_TIME : node.WaitTimeForAfterOpen;

        IGift gift;

        if (m_Actives.TryGetValue(box, out gift))
        {
            m_Actives.Remove(box);
            gift.Activation();
        }

        box.Open();
        var localBox = box;
        // Copies the box into a local before the closure captures it, and returns it to the pool
        // when the timer ends.
        TimerController.StaticAddTimer(time, () => { ReturnBox(localBox); }, false);
        CallEvent(new Args {State = OPEN_CONST, Object = box });
    }

    /// <summary>
    /// Hides the box without activating its gift, fires the remove event, and then pools or
    /// destroys it.
    /// </summary>
    public void RemoveGiftBox(GiftBoxContainer box)
    {
        if (!m_IsInit)
        {
            Init();
        }

        if (box.IsDestroy())
        {
            return;
        }

        m_Actives.Remove(box);
        box.Remove();
        CallEvent(new Args { State = REMOVE_CONST, Object = box });
        ReturnBox(box);
    }

    /// <summary>
    /// Pool miss fallback: when neither the pool nor the factory yields a box for this key, the
    /// first configured prefab is instantiated instead. The box is then activated, reset, scaled to
    /// the target's bounds, and moved to the target's station when the target has one.
    /// </summary>
    private GiftBoxContainer InitBox(IGift target)
    {
        var box = m_Pool.Get(target.Type);

        if (box == null)
        {
            var g = Instantiate(m_GiftBoxInfo[0].GiftBoxPrefab);
            
            if(g != null)
            {
                box = g.GetComponent<GiftBoxContainer>();

                if(box != null)
                {
                    UserAnalytics.PushMessageSent("Null Reference при создании LootBox (костыль - защита сработала)");
                }
            }
        }

        if(box == null)
        {
            UserAnalytics.PushMessageSent("Null Reference при создании LootBox (костыль - защита не сработала)");
            return null;
        }

        box.gameObject.SetActive(true);
        box.SetDefault();

        BoundsAndStation tr_to_stete_from_target = target.PhysicsInfo;

        if (tr_to_stete_from_target.IsBounds)
        {
            var size = tr_to_stete_from_target.Size;
            box.SetSize(size);
        }

        if (tr_to_stete_from_target.IsStation)
        {
            Vector3 pos;
            Quaternion rot;
            tr_to_stete_from_target.GetStation(out pos, out rot);

            box.SetStation(pos, rot);
        }

        return box;
    }

    /// <summary>
    /// Skips boxes that are already destroyed. A box the pool will not take is destroyed, and an
    /// accepted one is hidden until it is reused.
    /// </summary>
    private void ReturnBox(GiftBoxContainer box)
    {
        if(box.IsDestroy())
        {
            return;
        }

        if (!m_Pool.Return(box.Type, box))
        {
            Destroy(box.gameObject);
        }
        else
        {
            box.gameObject.SetActive(false);
        }
    }

    [Serializable]
    private class Node
    {
        public int GiftSubType;
        public GameObject GiftBoxPrefab;
        public float WaitTimeForAfterOpen = 10f;
        public Keys Type
        {
            get
            {
                return new Keys { ID = 1, OtherID = GiftSubType };
            }
        }
    }

    private const float DEFAULT_DISABLE_TIME = 10f;
    [SerializeField]
    private List<Node> m_GiftBoxInfo;
    private Dictionary<GiftBoxContainer, IGift> m_Actives;
    private bool m_IsInit;

    [SerializeField]
    private float m_MaxDistance = 100f;

    private ObjectsPoolByKey<Keys, GiftBoxContainer> m_Pool;
    private CharacterInfo m_Player;
    private Vector3 startPos;
    private Camera MotionCamera;
    
    /// <summary>
    /// Pool factory. It only produces a box when the key equals a node's key (ID 1 and the node's
    /// subtype) and that node has a prefab with a GiftBoxContainer.
    /// </summary>
    private bool GiftBoxFactory(Keys key, out GiftBoxContainer box)
    {
        box = null;

        if (m_GiftBoxInfo != null)
        {
            var node = GetNode(key);
            
            if (node != null && node.GiftBoxPrefab != null)
            {
                var g = Instantiate(node.GiftBoxPrefab);
                box = g.GetComponent<GiftBoxContainer>();
            }
        }

        return box != null;
    }

    /// <summary>
    /// Searches from the end, so when two nodes share a key the later entry wins.
    /// </summary>
    private Node GetNode(Keys type)
    {
        for(int i = m_GiftBoxInfo.Count - 1; i >= 0; --i)
        {
            if(m_GiftBoxInfo[i].Type == type)
            {
                return m_GiftBoxInfo[i];
            }
        }

        return null;
    }


    void Start()
    {
        if (!m_IsInit)
        {
            Init();
        }
    }

    void Update()
    {
        if (!m_Stop)
        {
            CheckClickOn();
        }
        else
        {
            enabled = false;
        }
    }

    /// <summary>
    /// Builds the pool and the active map, then caches the player, camera and screen scale.
    /// m_IsInit keeps this from running twice.
    /// </summary>
    private void Init()
    {
        m_Pool = new ObjectsPoolByKey<Keys, GiftBoxContainer>(GiftBoxFactory, 10);
        m_Actives = new Dictionary<GiftBoxContainer, IGift>(10);

        
        TempInit();


        m_IsInit = true;
    }

    private void TempInit()
    {
        m_Player = Player.Info;
        MotionCamera = CameraUtillity.GetMainCamera();
        // Replaces the default of 96 with the inverse of the screen dpi, so tap movement can be
        // scaled by pixel density.
        DPI = 1f / Screen.dpi;
    }

    private float K_SCREEN = 0.85f;
    float DPI = 96f;

    private void UpdateMouse()
    {
    }

    /// <summary>
    /// All touches share one start position. A touch that ends close to where it began counts as a
    /// tap. The squared pixel movement times DPI must be under 25, so at 160 dpi a 50 px drift
    /// gives 2500 / 160 ≈ 15.6 and still counts.
    /// </summary>
    private void UpdateTouches()
    {
        int count = Input.touchCount;

        if(count <= 0)
        {
            return;
        }

        for(int i = 0; i < count; ++i)
        {
            var touch = Input.GetTouch(i);
            var pos = (Vector3)touch.position;
            var phase = touch.phase;

            if(phase == TouchPhase.Began)
            {
                startPos.x = pos.x;
                startPos.y = pos.y;
            }
            else if(phase == TouchPhase.Ended)
            {
                var delta = pos - startPos;

                if (delta.sqrMagnitude * DPI < 25.0f)
                {
                    startPos = (Vector3)TransUtil.V2Zero;
                    CheckTargets(pos);
                }
            }
        }
    }

    /// <summary>
    /// Input is only checked while boxes are active, the player is alive and the game is not
    /// paused.
    /// </summary>
    private void CheckClickOn()
    {
        if (m_Actives.Count <= 0)
        {
            return;
        }

        if (!m_Player.LifeControl.Lived)
        {
            return;
        }

        if (GameController.Paused)
        {
            return;
        }

        bool isMouse = LevelController.Static_IsNonTouch;

        if(isMouse)
        {
            UpdateMouse();
        }
        else
        {
            UpdateTouches();
        }
    }

    /// <summary>
    /// Raycasts from the tap through the main camera up to m_MaxDistance, ignoring triggers. Only
    /// the hit object's own ITargetable component is considered.
    /// </summary>
    private void CheckTargets(Vector3 pos)
    {
        var r = MotionCamera.ScreenPointToRay(pos);
        RaycastHit hit;
        bool res = Physics.Raycast(r.origin, r.direction, out hit, m_MaxDistance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
        
        if (res)
        {
            var targ = hit.transform.GetComponent<ITargetable>();

            if (targ == null)
            {
                return;
            }

            // A targetable that is not a GiftBoxContainer becomes null here, and OpenGiftBox
            // ignores null.
            OpenGiftBox(targ as GiftBoxContainer);
        }
    }
}
