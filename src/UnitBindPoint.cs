/// <summary>Points on a unit's model where effects are bound: where it takes hits, where popups show.</summary>
public enum UnitBindPoint
{
    DamageReceiver,
    Popup
}

/// <summary>Points on a unit's model that its attacks start from.</summary>
public enum AttackTransformPoint
{
    Attack,
    Head,
    Throw
}
