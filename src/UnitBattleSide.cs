/// <summary>
/// The two sides of a tactical battle. The human's side (Player, Ally) stands on the lower half of
/// the echelons, the half UnitCombatController calls the defender's, and moves forward to higher
/// echelons; the other side (Enemy) stands on the upper half and moves forward to lower ones.
/// </summary>
public enum UnitBattleSide
{
    Player = 0,
    Ally = Player,
    Defender = Player,
    Enemy = 1,
    Attacker = Enemy
}
