/*
 * Firearm view that adds read-write minigun rotation parameters.
 */
using UnityEngine;

public interface IviewFireArmMinigun: IViewFireArm
{
    RotatingParams MinigunRotatingParams { get; set; }
}
