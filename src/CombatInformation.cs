/// <summary>
/// A fight the map hands to the battle scene, and the outcome the battle hands back: where and
/// between which squads it is fought, copies of the two squads (the battle's units are made from
/// their units, so their damage is the outcome), who of them the human leads, the kill experience
/// each side gained, and the winner (VictotyInfo, set when the battle is over).
/// </summary>
public class CombatInformation
{
    public class VictoryInformation
    {
        public bool AttackerIsWinner;
    }

    public int PointIndex;
    public int AttackerIndex;
    public int DefenderIndex;

    public SquadData Attacker;
    public SquadData Defender;

    public bool AttackerIsHuman;
    public bool DefenderIsHuman;

    public int AttackerXp;
    public int DefenderXp;

    public VictoryInformation VictotyInfo;
}
