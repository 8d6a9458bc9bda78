using UnityEngine;

/// <summary>
/// Small helpers of the battle's visuals.
/// </summary>
public static class Utilities
{
    /// <summary>A point on the line through a and b: t = 0 gives a, 1 gives b, beyond 1 goes on past b.</summary>
    public static Vector3 LerpLimitless(Vector3 a, Vector3 b, float t)
    {
        return a + (b - a) * t;
    }
}
