/*
 * Base for scripted triggers. Each trigger keeps two raw source strings, its own arguments and its
 * action list, set by PushSource and parsed lazily. Subclasses parse their arguments in
 * InitTrigger, and their Check methods call Initialize first, so parsing happens on the first
 * check. Reading Actions parses the arguments and the actions once. PushSource must run before the
 * first Check or Actions read, because the flags never reset.
 */
using System.Collections.Generic;

public abstract class GlobalTrigger
{
    bool _initialized = false;
    /// <summary>
    /// Kept apart from _initialized, so InitTrigger can run once through Initialize and once more
    /// through Actions. The subclasses simply reassign their fields, so a repeat just parses again.
    /// </summary>
    bool _sourceInit = false;
    string _triggerSource = string.Empty;
    string _actionSource = string.Empty;

    protected abstract void InitTrigger(string source);

    protected List<GlobalAction> InternalActions { get; set; }

    public IEnumerable<GlobalAction> Actions
    {
        get
        {
            if (!_initialized)
            {
                InitTrigger(_triggerSource);
                InitActions(_actionSource);
                _initialized = true;
            }
            return InternalActions;
        }
    }

    protected void Initialize()
    {
        if (!_sourceInit)
        {
            InitTrigger(_triggerSource);
        }
        _sourceInit = true;
    }

    void InitActions(string source)
    {
        List<GlobalAction> actions = GlobalParser.ParseGlobalActions(_actionSource);
        // Builds a fresh list from the parsed actions, replacing any earlier list.
        InternalActions = new List<GlobalAction>();
        InternalActions.AddRange(actions);
    }

    public void PushSource (string triggerSource, string actionSource)
    {
        _triggerSource = triggerSource;
        _actionSource = actionSource;
    }
}

//TURNS
public class TurnTrigger : GlobalTrigger
{
    public TurnTrigger()
    {

    }

    /// <summary>
    /// Takes no arguments, so only its actions matter.
    /// </summary>
    protected override void InitTrigger(string source)
    {

    }
}

public class KillUnitTrigger : GlobalTrigger
{
    UnitSuggestion _unit;
    FactionSuggestion _faction;

    public KillUnitTrigger()
    {

    }

    public bool Check(UnitData unit, Faction faction)
    {
        Initialize();
        if (!GlobalCP.CheckUnit(unit, _unit)) return false;
        if (!GlobalCP.CheckFaction(faction, _faction)) return false;
        return true;
    }

    protected override void InitTrigger(string source)
    {
        // Empty entries are dropped before indexing. Fewer than two remaining arguments raises
        // IndexOutOfRangeException: the first is the unit suggestion, the second the killer's
        // faction suggestion.
        string[] args = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
        _unit = GlobalParser.ParseSuggestionUnit(args[0]);
        _faction = GlobalParser.ParseSuggestionFaction(args[1]);
    }
}

public class CaptureStationTrigger : GlobalTrigger
{
    FactionSuggestion _oldOwner, _newOwner;

    public CaptureStationTrigger()
    {

    }

    /// <summary>
    /// The old owner is tested before the new one, and both must pass.
    /// </summary>
    public bool Check(Faction oldFaction, Faction nextFaction)
    {
        Initialize();
        if (!GlobalCP.CheckFaction(oldFaction, _oldOwner)) return false;
        if (!GlobalCP.CheckFaction(nextFaction, _newOwner)) return false;
        return true;
    }

    protected override void InitTrigger(string source)
    {
        string[] args = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
        _oldOwner = GlobalParser.ParseSuggestionFaction(args[0]);
        _newOwner = GlobalParser.ParseSuggestionFaction(args[1]);
    }
}
