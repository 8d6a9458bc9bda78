/*
 * Pairs a building action with a list of constraint strings. The info page disables its confirm
 * button when any constraint is present.
 */
using System;
using System.Collections.Generic;

public class BuildingConstraints
{
    public string ErrorCode;
}

public class BuildingActionDefinition
{
    public BuildingAction Action;
    public List<string> Constraints;

    public BuildingActionDefinition()
    {
        Constraints = new List<string>();
    }
}
