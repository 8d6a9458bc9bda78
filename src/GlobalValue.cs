/*
 * Computes integer measures of live game state (reputation, resources, income, station and squad
 * counts) for scripted conditions. The argument string is stored by PushSource and parsed by the
 * subclass's Init on the first Value call, and later calls reuse the parsed fields. Subclasses
 * then read MapCore.Map directly or go through GlobalCP's pickers and checks. When a faction has
 * no player, the result is -1 for reputation and resource values and 0 for income values.
 */
using System.Collections.Generic;
using System.Linq;

public abstract class GlobalValue
{
    bool _initialized = false;
    string _source = string.Empty;

    protected abstract void Init(string source);

    protected abstract int InternalValue(LocalDataContext context);

    /// <summary>
    /// Init runs only once per instance, so a PushSource after the first Value call does not change
    /// the parsed arguments.
    /// </summary>
    public int Value(LocalDataContext context)
    {
        if (!_initialized)
        {
            Init(_source);
            _initialized = true;
        }
        return InternalValue(context);
    }

    public void PushSource(string source)
    {
        _source = source;
    }
}

//-----------------POLITICS---------------

//RELATION
public class ReputationValue : GlobalValue
{
    Faction _firstFaction;
    Faction _secondFaction;

    public ReputationValue()
    {

    }

    protected override void Init(string source)
    {
        // Expects two faction names and reports the first faction's relation value toward the
        // second.
        string[] args = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
        _firstFaction = GlobalParser.ParseEnumFaction(args[0]);
        _secondFaction = GlobalParser.ParseEnumFaction(args[1]);
    }

    protected override int InternalValue(LocalDataContext context)
    {
        Player player = MapCore.Map.GetPlayer(_firstFaction);
        // -1 marks a missing player, so it cannot be told apart from a real relation value of -1.
        if (player == null) return -1;
        return player.GetRelationValue(_secondFaction);
    }
}

//-----------------ECONOMICS--------------
//RESOURCES
public class BulletsValue : GlobalValue
{
    Faction _faction;

    public BulletsValue()
    {

    }

    protected override void Init(string source)
    {
        string[] args = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
        _faction = GlobalParser.ParseEnumFaction(args[0]);
    }

    protected override int InternalValue(LocalDataContext context)
    {
        Player player = MapCore.Map.GetPlayer(_faction);
        if (player == null) return -1;
        // The (int) cast drops any fractional part of the stored amount.
        return (int)player.Resources.Money;
    }
}

public class FoodValue : GlobalValue
{
    Faction _faction;

    public FoodValue()
    {

    }

    protected override void Init(string source)
    {
        string[] args = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
        _faction = GlobalParser.ParseEnumFaction(args[0]);
    }

    protected override int InternalValue(LocalDataContext context)
    {
        Player player = MapCore.Map.GetPlayer(_faction);
        if (player == null) return -1;
        return (int)player.Resources.Food;
    }
}

//INCOME
public class BulletsIncomeValue : GlobalValue
{
    Faction _faction;

    public BulletsIncomeValue()
    {

    }

    protected override void Init(string source)
    {
        string[] args = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
        _faction = GlobalParser.ParseEnumFaction(args[0]);
    }

    protected override int InternalValue(LocalDataContext context)
    {
        Player player = MapCore.Map.GetPlayer(_faction);
        // A missing player counts as zero income, unlike the -1 the resource values return.
        if (player == null) return 0;
        return (int)player.GetIncome().Money;
    }
}

public class FoodIncomeValue : GlobalValue
{
    Faction _faction;

    public FoodIncomeValue()
    {

    }

    protected override void Init(string source)
    {
        string[] args = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
        _faction = GlobalParser.ParseEnumFaction(args[0]);
    }

    protected override int InternalValue(LocalDataContext context)
    {
        Player player = MapCore.Map.GetPlayer(_faction);
        if (player == null) return 0;
        return (int)player.GetIncome().Food;
    }
}
//-----------------SOCIAL-----------------
public class StationsCountValue : GlobalValue
{
    StationSuggestion _station;
    FactionSuggestion _faction;

    public StationsCountValue()
    {

    }

    protected override void Init(string source)
    {
        string[] args = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
        _station = GlobalParser.ParseSuggestionStation(args[0]);
        _faction = GlobalParser.ParseSuggestionFaction(args[1]);
    }

    protected override int InternalValue(LocalDataContext context)
    {
        // Picks stations by the station suggestion, then counts those whose owner passes the
        // faction suggestion. For example, tag "mine" with Playable counts the tagged stations not
        // owned by Faction.Wild.
        List<Station> stations = GlobalCP.PickStations(_station);
        if (stations.Count < 1) return 0;
        return stations.Count(x => GlobalCP.CheckStationByFaction(x, _faction));
    }
}

public class SquadsCountValue : GlobalValue
{
    StationSuggestion _station;
    FactionSuggestion _faction;
    SquadBehaviourSuggestion _behaviour;

    public SquadsCountValue()
    {

    }

    protected override void Init(string source)
    {
        string[] args = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
        _station = GlobalParser.ParseSuggestionStation(args[0]);
        _faction = GlobalParser.ParseSuggestionFaction(args[1]);
        _behaviour = GlobalParser.ParseSuggestionSquadBehaviour(args[2]);
    }

    protected override int InternalValue(LocalDataContext context)
    {
        // Filters the visible squads in three stages: location, then faction, then behaviour. The
        // early returns only skip work on an empty list.
        List<Squad> squads = GlobalCP.PickSquads();
        squads = squads.Where(x => GlobalCP.CheckSquadByStation(x, _station)).ToList();
        if (squads.Count < 1) return 0;
        squads = squads.Where(x => GlobalCP.CheckSquadByFaction(x, _faction)).ToList();
        if (squads.Count < 1) return 0;
        return squads.Count(x => GlobalCP.CheckSquadByBehaviour(x, _behaviour));
        
    }
}
