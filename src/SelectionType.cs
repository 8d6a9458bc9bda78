/// <summary>The marks under a battle unit: the unit whose turn it is, or a target it may pick.</summary>
public enum SelectionType
{
    Current,
    PossibleTarget
}
