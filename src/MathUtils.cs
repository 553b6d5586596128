using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// Случайное единичное направление внутри конуса вокруг оси Z (вперёд): dispersion - радиус
    /// разброса на расстоянии 1 (0 - строго вперёд).
    /// </summary>
    public static Vector3 RandomVectorInsideCone2(float dispersion)
    {
        if (dispersion <= 0f)
            return Vector3.forward;
        Vector2 offset = Random.insideUnitCircle * dispersion;
        return new Vector3(offset.x, offset.y, 1f).normalized;
    }

    /// <summary>
    /// Точка пересечения прямых a1-a2 и b1-b2; для параллельных прямых - a1.
    /// </summary>
    public static Vector2 LineIntersection2D(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
    {
        Vector2 a = a2 - a1;
        Vector2 b = b2 - b1;
        float cross = a.x * b.y - a.y * b.x;
        if (Mathf.Abs(cross) < 1e-6f)
            return a1;
        Vector2 d = b1 - a1;
        float t = (d.x * b.y - d.y * b.x) / cross;
        return a1 + a * t;
    }
}
