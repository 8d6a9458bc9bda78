using UnityEngine;

/// <summary>
/// The cover a barricade gives the unit that takes it: DefenceFactor (on the 0 to 100 scale of
/// accuracy) is taken off the hit chance of ranged attacks on that unit, and shots that strike the
/// barricade land on its hit points for the unit's side.
/// </summary>
public class Cover
{
    /// <summary>What a barricade takes off a ranged attack's accuracy, in percent.</summary>
    public const float BarricadeDefenceFactor = 30f;

    private readonly CoverView _view;

    public Cover(CoverView view, float defenceFactor)
    {
        _view = view;
        DefenceFactor = defenceFactor;
    }

    public float DefenceFactor { get; private set; }

    public CoverView View
    {
        get { return _view; }
    }

    /// <summary>Where a shot at the unit behind the cover strikes the barricade.</summary>
    public Transform HitPosition(UnitBattleSide side)
    {
        return _view.GetBulletPosition(side);
    }

    /// <summary>The unit takes the cover: the barricade is held by it until it leaves.</summary>
    public void Occupy(UnitCombatController unit)
    {
        _view.Unit = unit;
    }
}
