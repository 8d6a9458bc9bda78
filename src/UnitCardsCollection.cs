/// <summary>
/// A unit card the player owns: the unit it brings (system name, level, icon) and whether it was
/// used (cardcondition 1) or is still waiting in the bunker (0).
/// </summary>
public class UnitCardsCollection
{
    public string cardsys;
    public int cardlvl;
    public string cardicon;
    public int cardcondition;
}
