/*
 * Fills the empire summary for the human player. It shows the day from the turn number, the
 * station count, the units in visible squads, and icons for the factions whose relation value is
 * zero or less.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class UIPageEmpireOverview : UIPaperPage<int>
{
    private const string DAY_LOCAL_KEY = "empire-overview-day";
    private const string STARVE_LOCAL_KEY = "next_day_starvation_report";

    [UnityEngine.SerializeField]
    private UILabel _dayNumber;
    [UnityEngine.SerializeField]
    private UILabel _stationCount;
    [UnityEngine.SerializeField]
    private UILabel _unitCount;
    [UnityEngine.SerializeField]
    private List<UISprite> _enemies;
    [UnityEngine.SerializeField]
    private UILabel _starve;

    protected override void OnInitialized(int contextArg1)
    {
        _dayNumber.text = String.Format(GlobalSettings.Localization.LocalizeString(DAY_LOCAL_KEY),
            MapCore.Map.TurnNumber);

        var player = MapCore.Map.HumanPlayer;
        var stations = player.Stations.ToList();

        _stationCount.text = stations.Count.ToString();
        int unitCount = 0;
        // Squads that are not visible add nothing. Visible squads of 4 and 2 plus a hidden squad
        // of 5 give 6.
        var squads = player.Squads.Where(x => x.IsVisible);

        foreach (var squad in squads)
        {
            unitCount += squad.Units.Count;
        }

        _unitCount.text = unitCount.ToString();

        int foundEnemiesCount = 0;

        // Relations is indexed by faction number. Each value of zero or below takes the next enemy
        // sprite in order, so _enemies needs at least as many entries as such factions.
        for (int i = 0; i < player.Relations.Count; i++)
        {
            if (player.Relations[i] <= 0)
            {
                // Faction 0 uses the squad icon name; every other faction uses the big faction
                // icon.
                if(i == 0)
                {
                    _enemies[foundEnemiesCount].spriteName = GlobalSettings.CreateSquadFactionIconName((Faction)i);
                }
                else
                {
                    _enemies[foundEnemiesCount].spriteName = GlobalSettings.CreateBigFactionIconName((Faction)i);
                }

                foundEnemiesCount++;
            }
        }

        // Sprites after the last enemy are hidden: two enemies and five sprites hide sprites 2 to
        // 4.
        for (int i = foundEnemiesCount; i < _enemies.Count; i++)
        {
            _enemies[i].gameObject.SetActive(false);
        }
    }

    public override void Cleanup()
    {
    }
}
