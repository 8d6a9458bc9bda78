using System.Collections;
using System.Linq;

/// <summary>
/// The turns: each player's phase in order, then the next day.
/// </summary>
public partial class Map
{
    /// <summary>
    /// Runs the players' phases for as long as the map lives. A phase starts with upkeep and the
    /// moves left over; the human then plays until the end-turn button, a bot gives its orders;
    /// the queued moves run, and the phase ends when nothing moves any more. After the last player
    /// the turn number rises, every WEEK_LENGTH turns the stations have their week, and the new
    /// day is saved. After a load, players who ended their phase wait for the next turn, and the
    /// phase that was under way goes on.
    /// </summary>
    private IEnumerator GameLoop()
    {
        _gameInProgress = true;
        while (_gameInProgress)
        {
            foreach (var player in _players.ToList())
            {
                if (player.Phase == TurnPhase.Ended)
                {
                    continue;
                }
                _currentPlayer = player;
                // A phase that was under way when the game was saved goes on where it stood.
                if (player.Phase != TurnPhase.InProgress)
                {
                    player.ContinueTurn();
                    yield return StartCoroutine(HandlePlayerPhaseStart(player));
                    yield return StartCoroutine(HandleContinueMovement(player));
                }
                if (player.IsHuman)
                {
                    var starving = player.UpkeepLog.StarvationLog.Station;
                    if (!string.IsNullOrEmpty(starving))
                    {
                        MapCore.InterfaceManager.ShowInterface<HungerScreenNGUI>(false).Initialise(GetPoint(starving).GetStation());
                    }
                    if (MapCore.NewsManger.GetActualNews().Count > 0)
                    {
                        MapCore.InterfaceManager.ShowInterface<NewsWindowNGUI>(false).Initialize();
                    }
                    MapGui.RefreshSquads();
                    MapGui.IndicatorGui.Refresh();
                    while (!_startPLayerAutoMove)
                    {
                        yield return null;
                    }
                }
                else
                {
                    yield return StartCoroutine(HandleBotsCommands());
                }
                _startPLayerAutoMove = false;
                yield return StartCoroutine(HandleAutoMoveSquards(player));
                while (_moveInProgress)
                {
                    yield return null;
                }
                yield return StartCoroutine(HandlePlayerPhaseEnd(player));
            }
            RefreshPlayers();
            _turnNumber++;
            if (_turnNumber % WEEK_LENGTH == 0)
            {
                WeekRefresh();
            }
            GameCore.SaveToFile(Constants.NextDaySlot);
        }
    }
}
