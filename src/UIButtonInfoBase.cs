/*
 * Serializable data for one pointer button: target images, up and down sprites, and an optional
 * extra hit area.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIButtonInfoBase
{
    public Image TriggerTarget;
    public Image Image;
    public Sprite SpriteUp;
    public Sprite SpriteDown;

    public Image OtherCheckAreaForTrigger;
}
