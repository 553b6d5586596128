/*
 * Adds an optional cone radius and stretch length to the particle template; these are applied
 * before the base start colour.
 */
using UnityEngine;

public sealed class SpikesParticle : ParticlePrefabInstance
{
    public bool UseRadiusCone;
    public bool UseLengthScale;
    public float LengthScale;
    public float RadiusCone;

    protected override void ParticleSettings(ParticleSystem ps)
    {
        if (UseRadiusCone)
        {
            ParticleSystem.ShapeModule shapeModule = ps.shape; // Обращаемся к модулю форм частиц
            shapeModule.radius= RadiusCone; // Установка радиуса
        }

        if (UseLengthScale)
        {
            ParticleSystemRenderer renderer = ps.GetComponent<ParticleSystemRenderer>(); // Обращение к рендеру частиц
            // The stretch is skipped when the effect has no ParticleSystemRenderer.
            if(renderer != null) renderer.lengthScale = LengthScale; // Установка длины
        }

        base.ParticleSettings(ps);
    }
}
