/// <summary>
/// Where a quest stands: running, or ended by success, failure or being passed over.
/// </summary>
public enum QuestState
{
    Active,
    Succeeded,
    Failed,
    Passed
}
