/*
 * Abstract base for shop and house items: availability and visibility flags, an extra ID, a cached
 * GameObject, and abstract hooks for building the object, stats and count text.
 */
using UnityEngine;

[System.Serializable]
public abstract class Model : IdentifierClass
{
    public byte Available;
    public byte Visible;

    public int ADD_ID;

    protected GameObject cacheGO;

    public Model GetModel
    {
        get
        {
            return this;
        }
    }

    public abstract void Init();

    public abstract GameObject GetObject();

    public abstract Stats[] ViewStats();

    public abstract string GetCount();
}
