/*
 * Collection of CharacterDropInfo entries stored in ObjectsFamily under their drop type as ID;
 * Drop spawns each stored entry around one point.
 */
using UnityEngine;

public class CharacterDropItems : ObjectsFamily<CharacterDropInfo>
{
    /// <summary>
    /// The base receives null, and the drops are then added one by one with their type IDs; a null
    /// array leaves the collection empty.
    /// </summary>
    public CharacterDropItems(CharacterDropInfo[] drops = null, int capacity = 5) : base(null, capacity)
    {
        AddRange(drops);
    }

    protected override bool CheckID(int id, CharacterDropInfo obj)
    {
        return (int)obj.TypeDrop == id;
    }

    public void AddRange(CharacterDropInfo[] drops)
    {
        if(drops == null)
            return;

        for(int i = 0; i < drops.Length; i++)
        {
            AddObject((int)drops[i].TypeDrop, drops[i]);
        }
    }

    public void Drop(Vector3 pos)
    {
        // Walks from last to first. Because pos is passed by ref, each entry starts from the point
        // the previous entry moved it to.
        for(int i = Count-1; i >= 0; i--)
        {
            Objects[i].Set(ref pos);
        }
    }

    public void Add(CharacterDropInfo drop)
    {
        AddObject((int)drop.TypeDrop, drop);
    }
}
