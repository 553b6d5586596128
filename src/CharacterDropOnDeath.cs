/*
 * On Start, passes the sibling CharacterInfo's life control and transform to DropOnEvents.Init.
 */
using UnityEngine;

public class CharacterDropOnDeath : DropOnEvents
{
    private void Start()
    {
        CharacterInfo info = GetComponent<CharacterInfo>();
        Init(info.LifeControl, info.TF);
    }
}
