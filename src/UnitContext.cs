/*
 * Holds a unit, an action, a squad to hire and a list of error strings.
 */
using System.Collections.Generic;

public class UnitContext
{
    public UnitData Unit;
    public UnitAction Action;
    public Squad SquadToHire;

    public List<string> Errors = new List<string>();

}
