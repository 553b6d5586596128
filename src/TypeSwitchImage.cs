/*
 * What an image switch changes: nothing, sprite, color, or both.
 */
using UnityEngine;

public enum TypeSwitchImage
{
    None,Sprite,Color,SpriteAndColor
}
