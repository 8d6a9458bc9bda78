/// <summary>
/// How one shot of an ability ends: it hits, misses, strikes the target's cover (a covered miss),
/// or the target evades it. Only a hit reaches the target.
/// </summary>
public enum HitType
{
    Hit,
    Miss,
    CoverHit,
    MissCovered = CoverHit,
    Evade,
    Evated = Evade
}
