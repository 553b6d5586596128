/*
 * Measures a game object's renderers and colliders as axis-aligned boxes kept relative to a
 * target's position, and merges them into one total box. Each node measures with its target's
 * rotation temporarily zeroed and stores the center as an offset from the target position. The
 * world getters just add the current position back, so rotation after measuring is not applied.
 * The visual node's cache setting alone decides when everything is measured: in Awake, in Start,
 * after the first frame, or after skipping one frame. Init must run before measuring so every node
 * has a target transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TotalBounds : MonoBehaviour, ITotalBounds
{
  [SerializeField]
  private VisualNode m_Visual = new VisualNode();

  [SerializeField]
  private PhysicsNode m_Physics = new PhysicsNode();

  [SerializeField]
  private Base m_Total = new Base();

  /// <summary>
  /// Visual box in world space: the stored offset plus the target's current position, with the size
  /// unchanged.
  /// </summary>
  public Bounds VisualBounds
  {
    get
    {
      return m_Visual.ApplyLocalToWorldBounds();
    }
  }

  public Bounds PhysicsBounds
  {
    get
    {
      return m_Physics.ApplyLocalToWorldBounds();
    }
  }

  /// <summary>
  /// When the total node is set to NotCache, the total is rebuilt from the boxes the visual and
  /// physics nodes already hold; those two are not remeasured here.
  /// </summary>
  public Bounds MaxBounds
  {
    get
    {
      if (m_Total.IsCache == TypeCache.NotCache)
      {
        TotalCalculate();
      }

      return m_Total.ApplyLocalToWorldBounds();
    }
  }

  public Bounds LocalVisualBounds
  {
    get
    {
      return m_Visual.GetCacheBounds();
    }
  }

  public Bounds LocalPhysicsBounds
  {
    get
    {
      return m_Physics.GetCacheBounds();
    }
  }

  /// <summary>
  /// Base nodes measure nothing themselves, so this returns whatever TotalCalculate last stored.
  /// </summary>
  public Bounds LocalMaxBounds
  {
    get
    {
      return m_Total.GetCacheBounds();
    }
  }

  public Vector3 TotalPosition
  {
    get
    {
      return m_Total.TargetTF.position;
    }
  }

  public Quaternion TotalRotation
  {
    get
    {
      return m_Total.TargetTF.rotation;
    }
  }

  /// <summary>
  /// Only the visual node's setting is compared, so the physics and total settings never trigger
  /// measuring at startup.
  /// </summary>
  private void CacheAll(TypeCache type)
  {
    if (m_Visual.IsCache == type)
    {
      CalculateAll();
    }
  }

  /// <summary>
  /// Init comes first so that node targets are set before an OnAwake measurement.
  /// </summary>
  private void Awake()
  {
    Init();

    CacheAll(TypeCache.OnAwake);
  }

  public void Init()
  {
    GameObject def = this.gameObject;

    m_Total.Init(def);
    m_Visual.Init(def);
    m_Physics.Init(def);
  }

  /// <summary>
  /// Static and shared by all instances; the one WaitForEndOfFrame object is yielded repeatedly.
  /// </summary>
  private static YieldInstruction m_EndOfFrame = new WaitForEndOfFrame();

  /// <summary>
  /// EndFirstFrame waits for the end of the first frame, SkipFirstFrame waits one more frame after
  /// that, and OnStart measures right away; any other setting, including OnAwake and NotCache,
  /// leaves without measuring.
  /// </summary>
  private IEnumerator Start()
  {
    switch (m_Visual.IsCache)
    {
      case TypeCache.EndFirstFrame:
        {
          yield return m_EndOfFrame;
        }
        break;

      case TypeCache.SkipFirstFrame:
        {
          yield return m_EndOfFrame;
          yield return null;
        }
        break;

      case TypeCache.OnStart:
        {

        }
        break;

      default:
        yield break;
    }

    CalculateAll();
  }

  /// <summary>
  /// Init is repeated so that a call from the context menu in the editor still has target
  /// transforms.
  /// </summary>
  [ContextMenu("CalculateAll")]
  private void CalculateAll()
  {
    Init();

    // Order matters: both node boxes must be fresh before TotalCalculate combines them.
    m_Visual.CalculateBounds();
    m_Physics.CalculateBounds();
    TotalCalculate();
  }

  /// <summary>
  /// Merges the stored local visual and physics boxes; a box with zero size on every axis counts as
  /// empty.
  /// </summary>
  private void TotalCalculate()
  {
    Bounds visualBounds   = m_Visual.GetBounds();
    Bounds physicsBounds  = m_Physics.GetBounds();

    Vector3 visualSize = visualBounds.size;
    bool hasDataVisual = visualSize.x != 0F || visualSize.y != 0F || visualSize.z != 0F;

    Vector3 physicsSize = physicsBounds.size;
    bool hasDataPhysics = physicsSize.x != 0F || physicsSize.y != 0F || physicsSize.z != 0F;

    // The total starts as a zero-size box at a center taken from physics first, then visual, so
    // the origin is not pulled in. Example: a physics center of (0,1,0) with size (2,2,2) and no
    // visual data gives a total equal to the physics box.
    var totalBoundsCenter = 
      hasDataPhysics ? physicsBounds.center :
      hasDataVisual ? visualBounds.center :
      Vector3.zero;
    
    m_Total.InitBounds(totalBoundsCenter, Vector3.zero);

    if (hasDataVisual)
    {
      m_Total.Encapsulate(visualBounds);
    }

    if (hasDataPhysics)
    {
      m_Total.Encapsulate(physicsBounds);
    }
  }

  /// <summary>
  /// Holds one local box and the target it is measured against; the base class itself measures
  /// nothing.
  /// </summary>
  [Serializable]
  protected class Base
  {
    [SerializeField]
    private Bounds Bounds;

    [Header("Если есть цель, то компоненты берутся с нее")]
    public GameObject Target;

    /// <summary>
    /// Cached transform of Target; it is not serialized, so Init or the TargetTF getter rebuilds
    /// it.
    /// </summary>
    [NonSerialized]
    private Transform m_TargetTF;

    public TypeCache IsCache;

    /// <summary>
    /// Returns the stored box, remeasuring first only when the node is set to NotCache.
    /// </summary>
    public Bounds GetCacheBounds()
    {
      if (IsCache == TypeCache.NotCache)
      {
        CalculateBounds();
      }

      return Bounds;
    }

    public Bounds GetBounds()
    {
      return Bounds;
    }

    public void InitBounds(Vector3 center, Vector3 size)
    {
      Bounds = new Bounds(center, size);
    }

    public void Encapsulate(Bounds bound)
    {
      Bounds.Encapsulate(bound);
    }

    /// <summary>
    /// Adds only the target's position, so the box stays axis-aligned as it was measured with
    /// rotation zeroed.
    /// </summary>
    public Bounds ApplyLocalToWorldBounds()
    {
      if (IsCache == TypeCache.NotCache)
      {
        CalculateBounds();
      }

      return new Bounds(TargetTF.position + Bounds.center, Bounds.size);
    }

    /// <summary>
    /// Zeroes the target's rotation while measuring, so component bounds come out in the target's
    /// unrotated pose, then restores it; a missing target leaves the box as it was.
    /// </summary>
    public void CalculateBounds()
    {
      var t = TargetTF;
      if (t == null)
      {
        return;
      }

      var localQ = t.rotation;
      t.rotation = Quaternion.identity;
      {
        InnerCalculateBounds();
      }
      t.rotation = localQ;
    }

    protected virtual void InnerCalculateBounds()
    {

    }

    /// <summary>
    /// Lazily caches Target's transform; it stays null while Target is null.
    /// </summary>
    public Transform TargetTF
    {
      get
      {
        if (m_TargetTF == null && Target != null)
        {
          m_TargetTF = Target.transform;
        }

        return m_TargetTF;
      }
    }

    /// <summary>
    /// A Target set in the inspector is kept; otherwise the owning object is used. The cached
    /// transform is refreshed on every call.
    /// </summary>
    public void Init(GameObject def)
    {
      if (Target == null)
      {
        Target = def;
      }

      m_TargetTF = Target.transform;
    }
  }

  [Serializable]
  protected class Node : Base
  {
    [SerializeField]
    protected TypeTargetComponents ReceiveTarget;

    [SerializeField]
    protected bool IncludeInactive;

    /// <summary>
    /// Returns false only for Do_Not_Receive_Components, in which case CreateBounds leaves the
    /// stored box untouched.
    /// </summary>
    protected bool CheckConditions()
    {
      if (ReceiveTarget == TypeTargetComponents.Do_Not_Receive_Components)
      {
        return false;
      }

      return true;
    }
  }

  [Serializable]
  protected abstract class Node<T> : Node where T : class
  {
    [SerializeField]
    private List<T> ListForManual = null;
    
    protected abstract Bounds CalculateBounds(List<T> list);

    /// <summary>
    /// Returns the first non-null entry, or null when the list is empty or every entry is null.
    /// </summary>
    protected T2 GetFirstNotNull<T2>(List<T2> list) where T2 : class
    {
      for (int i = 0, iMax = list.Count; i < iMax; i++)
      {
        var l = list[i];
        if (l != null)
        {
          return l;
        }
      }

      return null;
    }

    /// <summary>
    /// Converts a world box to the stored form: center minus target position, size unchanged.
    /// Example: a world center of (5,1,5) with the target at (4,0,4) is stored as center (1,1,1).
    /// </summary>
    private void CalculateBoundsToLocal(List<T> list)
    {
      var worldBounds = CalculateBounds(list);
      Vector3 localCenter = worldBounds.center - TargetTF.position;

      InitBounds(localCenter, worldBounds.size);
    }

    /// <summary>
    /// In Manual mode the inspector list replaces the cache argument; otherwise the shared static
    /// list is passed to GetComponentsList along with the mode and the IncludeInactive flag.
    /// </summary>
    protected void CreateBounds(List<T> cache)
    {
      if (!CheckConditions())
      {
        return;
      }

      if (ReceiveTarget == TypeTargetComponents.Manual)
      {
        cache = ListForManual;
      }
      else
      {
        TargetTF.GetComponentsList(ReceiveTarget, cache, IncludeInactive);
      }

      CalculateBoundsToLocal(cache);
    }
  }

  [Serializable]
  protected class PhysicsNode : Node<Collider>
  {
    /// <summary>
    /// Static, so all physics nodes reuse one list and one measurement's contents are replaced by
    /// the next.
    /// </summary>
    private static List<Collider> m_CacheForPhysicsComponents = new List<Collider>(100);

    protected override Bounds CalculateBounds(List<Collider> list)
    {
      // An empty list gives a default box with zero center and size; after conversion its size is
      // still zero, so TotalCalculate treats it as having no physics data.
      if (list.Count <= 0)
      {
        return new Bounds();
      }

      // Starting from the first collider's center with zero size keeps the world origin out of the
      // result.
      Collider comp = GetFirstNotNull(list);
      var centerBounds = comp == null ? Vector3.zero : comp.bounds.center;

      var result = new Bounds(centerBounds, TransUtil.V3Zero);
      {
        // Null entries, including destroyed colliders, are skipped.
        for (int i = list.Count - 1; i >= 0; i--)
        {
          Collider col = list[i];
          if (col == null)
          {
            continue;
          }

          result.Encapsulate(col.bounds);
        }
      }

      return result;
    }

    protected override void InnerCalculateBounds()
    {
      CreateBounds(m_CacheForPhysicsComponents);
    }
  }

  [Serializable]
  private class VisualNode : Node<Renderer>
  {
    /// <summary>
    /// Shared by all visual nodes, in the same way as the physics cache.
    /// </summary>
    private static List<Renderer> m_CacheForVisualComponents = new List<Renderer>(100);

    protected override Bounds CalculateBounds(List<Renderer> list)
    {
      // Same empty-list and seeding rules as the physics node, applied to renderer bounds.
      if (list.Count <= 0)
      {
        return new Bounds();
      }

      Renderer comp = GetFirstNotNull(list);
      var centerBounds = comp == null ? Vector3.zero : comp.bounds.center;

      // создаем новую границу с одинаковыми значениями
      var result = new Bounds(centerBounds, TransUtil.V3Zero);

      {
        for (int i = list.Count - 1; i >= 0; i--)
        {
          Renderer render = list[i];
          if (render == null)
          {
            continue;
          }

          // инкапулируем данные границы для итогового результата
          result.Encapsulate(render.bounds);
        }
      }

      return result;
    }

    protected override void InnerCalculateBounds()
    {
      CreateBounds(m_CacheForVisualComponents);
    }
  }
}
