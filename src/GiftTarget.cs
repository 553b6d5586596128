/*
 * Describes gifts that a box is created for. Each gift exposes a key, an activation hook, and
 * physics info about its target object. BoundsAndStation gathers from that object the bounds used
 * to size the box and the pose used to place it. The gift classes differ only in where the target
 * object comes from and in what Activation also does.
 */
using System;
using UnityEngine;

/// <summary>
/// A default instance holds neither bounds nor station, so Size is zero and GetStation returns the
/// zero position with identity rotation.
/// </summary>
public struct BoundsAndStation
{
    private ITotalBounds Bounds;
    private IStation Station;

    public BoundsAndStation(ITotalBounds bounds, IStation station)
    {
        Bounds = bounds;
        Station = station;
    }

    public bool IsStation
    {
        get
        {
            return Station != null;
        }
    }

    public bool IsBounds
    {
        get
        {
            return Bounds != null;
        }
    }

    public Vector3 Size
    {
        get
        {
            return IsBounds ? Bounds.MaxBounds.size: Vector3.zero;
        }
    }

    public void GetStation(out Vector3 pos, out Quaternion rot)
    {
        if (IsStation)
        {
            pos = Station.position;
            rot = Station.rotation;
        }
        else
        {
            pos = Vector3.zero;
            rot = Quaternion.identity;
        }
    }

    /// <summary>
    /// Searches the target and its children, including inactive ones. When no IStation is found,
    /// the target's own transform is wrapped as the station, so after any non-null transform
    /// IsStation is true.
    /// </summary>
    public void Set(Transform targ)
    {
        if(targ == null)
        {
            return;
        }

        Bounds = targ.GetComponentInChildren<ITotalBounds>(true);
        Station = targ.GetComponentInChildren<IStation>(true);

        if (Station == null)
        {
            Station = new TransformWrapperToStationing(() => targ);
        }
    }
}

public abstract class AbstractGift<T> : AbstractTarget<T>, IGift
{
    public abstract BoundsAndStation PhysicsInfo { get; }
    public abstract Keys Type { get; }
    public abstract void Activation();
}

public abstract class BaseGift<T> : AbstractGift<T>
{
    public TypeGift GiftType;
    public int GiftSubType;

    /// <summary>
    /// The key combines the gift category and subtype. The controller uses it as the pool key for
    /// the gift's box.
    /// </summary>
    public override Keys Type
    {
        get
        {
            return new Keys { ID = (int)GiftType, OtherID = GiftSubType };
        }
    }

    public event Action ActivationEvent;

    public override void Activation()
    {
        if(ActivationEvent != null)
        {
            ActivationEvent();
        }
    }
}

public abstract class BaseGameObjectGift : BaseGift<GameObject>
{
    /// <summary>
    /// Reference comparison against the current Target.
    /// </summary>
    public override bool CheckTarget(GameObject target)
    {
        return target == Target;
    }
    /// <summary>
    /// Builds new info on each read. A null Target yields the empty default.
    /// </summary>
    public override BoundsAndStation PhysicsInfo
    {
        get
        {
            var res = new BoundsAndStation();
            var tar = Target;

            if(tar != null)
            {
                res.Set(tar.transform);
            }


            return res;
        }
    }
}

public class DefaultGameObjectGift : BaseGameObjectGift
{
    public override GameObject Target
    {
        get
        {
            return StationTarget;
        }

        set
        {
            StationTarget = value;
        }
    }

    public GameObject StationTarget;
}

public class GameObjectGiftFromSpawner : BaseGameObjectGift
{
    public GameObjectGiftFromSpawner()
    {
    }

    public GameObjectGiftFromSpawner(PrilaVan.SpawnerForWaypoint spawner)
    {
        Spawner = spawner;
    }

    /// <summary>
    /// The target is the spawner's own object. Assigning Target only logs an error.
    /// </summary>
    public override GameObject Target
    {
        get
        {
            return Spawner.gameObject;
        }

        set
        {
            Debug.LogError(GetType() + " Nothing");
        }
    }

    public PrilaVan.SpawnerForWaypoint Spawner;

    /// <summary>
    /// Listeners are notified first, and then the spawner spawns.
    /// </summary>
    public override void Activation()
    {
        base.Activation();
        Spawner.Spawn();
    }
}

public class GameObjectGiftDeferredCreateTarget : BaseGameObjectGift
{
    private GetGameObject m_Target;

    public GameObjectGiftDeferredCreateTarget()
    {
        m_Target = new GetGameObject();
    }

    public GameObjectGiftDeferredCreateTarget(Func<GameObject> target) : this()
    {
        SetTargetFunc(target);
    }

    public void SetTargetFunc(Func<GameObject> target)
    {
        m_Target.SetFunc(target);
    }

    /// <summary>
    /// Reads through m_Target's explicit conversion, and assigning Target stores a default value on
    /// m_Target.
    /// </summary>
    public override GameObject Target
    {
        get
        {
            return (GameObject)m_Target;
        }

        set
        {
            m_Target.SetDefaultValue(value);
        }
    }
}
