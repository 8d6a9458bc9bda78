/// <summary>
/// What an ability would do to a target, for the preview before it is used: its name, whether it
/// helps, whether it summons (and whom), and its main hit.
/// </summary>
public class AbilityHitDefinition
{
    public string AbilityName;
    public bool Positive;
    public bool IsSpawn;
    public string SpawnName;
    public SingleHitDefinition MainHit;
}

/// <summary>
/// One target's share of an ability: the effect of each shot (negative harms), the shots, and the
/// chance in percent that a shot reaches the target.
/// </summary>
public class SingleHitDefinition
{
    public UnitCombatController Target;
    public float MinValue;
    public float MaxValue;
    public int Hits;
    public float Probability;
}
