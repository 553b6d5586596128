/*
 * Describes one physical push and applies it to a rigidbody using the mode chosen in TypeForce.
 */
using UnityEngine;

/// <summary>
/// Информация о прилагаемой физической силе.
/// </summary>
public struct ForceInfo
{
    public TypeAddForce TypeForce;
    public ForceMode ForceMode;

    public Vector3 Direction;
    public Vector3 Position;

    public float ExplosionForce;
    public float ExplosionRadius;
    public float ExplosionUpModifier;

    /// <summary>
    /// Процент относительно дистанции.
    /// 0% - в центре, 100% - на границе и дальше.
    /// </summary>
    public float PercentDistanceByRadius(Vector3 pos)
    {
        var distance = (pos - Position).magnitude;
        // A radius of 0.01 or less always gives 0.
        return (ExplosionRadius > 0.01f) ? Mathf.Clamp01(distance / ExplosionRadius) * 100 : 0;
    }

    /// <summary>
    /// Приложить силу к Rigidbody.
    /// </summary>
    public void Add(Rigidbody rb)
    {
        // A null body is ignored.
        if (rb == null) return;
        switch (TypeForce)
        {
            case TypeAddForce.Default:
                rb.AddForce(Direction, ForceMode);
                break;

            case TypeAddForce.Relative:
                rb.AddRelativeForce(Direction, ForceMode);
                break;

            case TypeAddForce.AtPosition:
                rb.AddForceAtPosition(Direction, Position, ForceMode);
                break;

            case TypeAddForce.Explosion:
                // Scaling by mass gives every body the same velocity change from an impulse
                // explosion, whatever its mass.
                rb.AddExplosionForce(rb.mass * ExplosionForce, Position, ExplosionRadius, ExplosionUpModifier, ForceMode);
                break;
        }
    }
}
