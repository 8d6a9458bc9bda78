/// <summary>
/// A unit's animations; the names are the names of the clips.
/// </summary>
public enum UnitAnimationType
{
    Idle,
    Walk,
    Attack,
    Cover,
    Uncover,
    Spawn,
    Despawn,
    Death,
    DamageNormal,
    DamageSplash
}
