using System;
using System.Xml.Serialization;

/// <summary>
/// The saved part of a unit: which unit it is (the SysName of its template), its experience, the
/// damage it carries (zero when unhurt, negative when wounded), its echelon in the squad and
/// whether it may still move this turn.
/// </summary>
[XmlType("UnitXMLData")]
public class UnitXMLData
{
    [XmlAttribute("Name")]
    public string Name;

    [XmlAttribute("Exp")]
    public int Exp;

    [XmlAttribute("Damage")]
    public float Damage;

    [XmlAttribute("Echelon")]
    public int Echelon;

    [XmlAttribute("CanMove")]
    public bool CanMoveThisTurn;

    /// <summary>
    /// The sys name of the card the unit was made from; null for a unit that came from no card.
    /// </summary>
    [XmlAttribute("Card")]
    public string Card;

    public UnitXMLData()
    {
    }

    /// <summary>
    /// A new, unhurt unit of the template on echelon 0, with the experience that makes it the
    /// given level (level 1 has none; level N has the (N-1)th threshold of XpLvls; a level above
    /// the top one gives the top one).
    /// </summary>
    public UnitXMLData(UnitOriginalData originalData, int level, bool canMoveThisTurn, UnitCardsCollection card)
    {
        Name = originalData.SysName;
        level = Math.Min(level, originalData.XpLvls.Count + 1);
        Exp = level > 1 ? originalData.XpLvls[level - 2] : 0;
        CanMoveThisTurn = canMoveThisTurn;
        if (card != null)
        {
            Card = card.cardsys;
        }
    }
}
