/*
 * Star sprites with per-sprite animations. SetFlashStars animates the first value sprites and
 * stops the rest, so value must not exceed Sprites.Length. StopFlashStars stops every animation
 * before drawing value stars.
 */
using UnityEngine;

public sealed class UIPoliceStars : UISpritesDraw
{
    public void SetFlashStars(int value)
    {
        for (var i = 0; i < value; i++)
        {
            Sprites[i].GetComponent<AnimationsInCanvas>().PlayAnim();
        }

        for (var i = value; i < Sprites.Length; i++)
        {
            Sprites[i].GetComponent<AnimationsInCanvas>().StopAnim();
        }
    }

    public void StopFlashStars(int value)
    {
        for (var i = 0; i < Sprites.Length; i++)
        {
            Sprites[i].GetComponent<AnimationsInCanvas>().StopAnim();
        }

        Set(value);
    }
}
