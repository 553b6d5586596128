/*
 * Settings of a sound source: how loud, how it fades with distance and whether it keeps playing
 * through a game pause. AudioController keeps a list of them as presets; a sound played through
 * PlaySoundAtPosition takes the preset the caller names by index.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioData
{
    /// <summary>
    /// Громкость источника (0..1), умножается на громкость вызова
    /// </summary>
    public float Volume = 1f;

    public float Pitch = 1f;

    /// <summary>
    /// 0 — 2D звук, 1 — полностью 3D
    /// </summary>
    public float SpatialBlend = 1f;

    public float MinDistance = 1f;
    public float MaxDistance = 500f;
    public AudioRolloffMode RolloffMode = AudioRolloffMode.Logarithmic;

    /// <summary>
    /// Приоритет: 0 — самый высокий, 256 — самый низкий
    /// </summary>
    public int Priority = 128;

    /// <summary>
    /// Звучит и на паузе игры (время без масштаба)
    /// </summary>
    public bool UnscaleTime = false;
}
