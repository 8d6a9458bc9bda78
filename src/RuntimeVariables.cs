/// <summary>
/// The game's random numbers, drawn from the engine's generator.
/// </summary>
public static class RuntimeVariables
{
    /// <summary>An integer from min (inclusive) to max (exclusive).</summary>
    public static int RandomInteger(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>A number from min to max, both inclusive.</summary>
    public static float RandomDecimal(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
