/// <summary>
/// How a meeting of enemy squads is settled: fought out in the tactical battle, resolved at once by
/// the squads' strength, or avoided by retreating.
/// </summary>
public enum BattleResolveCommand
{
    AutoResolve,
    ManualBattle,
    Retreat
}
