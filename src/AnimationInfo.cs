using System;
using UnityEngine;

/// <summary>
/// Анимация для подмены в контроллере: имя заменяемой анимации и клип.
/// </summary>
[Serializable]
public struct AnimationInfo
{
    public string Name;
    public AnimationClip Clip;
}
