/// <summary>
/// What a unit does with its turn instead of using an ability: take a cover on its echelon, step
/// forward or back by one echelon, or wait.
/// </summary>
public enum PlayerCommands
{
    GetInCover,
    MoveForward,
    MoveBackward,
    MoveBack = MoveBackward,
    Whait
}

/// <summary>Forward is toward the enemy's half of the field.</summary>
public enum MoveDirection
{
    Forward,
    Backward
}
