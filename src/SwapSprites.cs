/*
 * Abstract base that lets callers switch a sprite by integer id; each subclass decides how ids map
 * to sprites.
 */
using UnityEngine;

public abstract class SwapSprites : MonoBehaviour
{
    public abstract void SwapSprite(int spriteID);
}
