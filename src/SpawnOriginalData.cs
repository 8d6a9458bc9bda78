/// <summary>
/// One row of the spawns table (SpawnDataBase): the map point a spawn works at, the conditions
/// that open and close it (null for "none"), how its squads behave, the turns before its first
/// squad (Delay) and between squads (Period), how many squads it makes (Charges, 0 for no end),
/// the squad preset it makes them from, and its icon.
/// </summary>
public class SpawnOriginalData
{
    public string SystemName;
    public string Tag;
    /// <summary>
    /// The SysName of the map point.
    /// </summary>
    public string Place;
    public GlobalCondition OpenCondition;
    public GlobalCondition CloseCondition;
    public SquadBehaviourSuggestion.SquadBehaviourDefinition Behaviour;
    public int Delay;
    public int Period;
    public int Charges;
    /// <summary>
    /// The SysName of the squad preset.
    /// </summary>
    public string Squad;
    public string Incon;
}
