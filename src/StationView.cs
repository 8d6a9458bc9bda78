/*
 * Drives the map marker for one station. Initialize binds a Station, names the object after its
 * index, moves it to the station's position, and then has SetIcon choose the faction, starvation,
 * settle and diplomatic sprites from the station's state. ResetSquadIndicators and
 * CheckSquadMapIndicator colour small markers for visible, stationary squads by their relation to
 * the human player. SetEyeIcons and EyeTrigger toggle a status panel that takes the place of the
 * main squad indicator. Almost every method reads the Station property and the shared MapCore.Map
 * state, so Initialize must run before them; the pool hooks here do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


public class StationView : PoolComponent
{
    /// <summary>
    /// SetIcon looks this up by the owner's faction and uses the first matching entry's sprite id.
    /// A faction with no entry leaves the previous sprite id in place.
    /// </summary>
    public List<ViewData> FactionIcons;
    /// <summary>
    /// SetIcon looks this up by the station's settle status in the same way; an unmatched status
    /// keeps the old sprite id while still showing the sprite.
    /// </summary>
    public List<StationIconData> SettleIcons;

    public tk2dSprite StarveSprite;
    public tk2dSprite FactionSprite;
    public tk2dSprite SettleSprite;
    public tk2dSprite DiplomaticIndicator;
    public tk2dSprite SpawnIndicator;
    public GameObject MainSquadIndicator;
    /// <summary>
    /// ResetSquadIndicators fills these in order, so the count of this list caps how many squad
    /// markers can show at once.
    /// </summary>
    public List<tk2dSprite> SquadIndicators;
    public GameObject SelectedSprite;
    public GameObject SettleSpriteAnim;

    public GameObject Eye;
    public GameObject Eye_Starve;
    public GameObject Eye_Build;
    public GameObject Eye_StarveAndBuild;
    public GameObject Eye_StarveAndBuildAndGarrison;
    public GameObject Eye_Garrison;
    public GameObject Eye_GarrisonAndBuild;
    public GameObject Eye_GarrisonAndStarve;
    public GameObject Eye_Exclamation;

    /// <summary>
    /// When true, SetEyeIcons also shows the exclamation icon, whoever owns the station.
    /// </summary>
    public bool _signActivate = false;

    public Station Station { get; private set; }

    public void Initialize(Station station) 
    {
        Station = station;

        name = "Station " + station.Index;
        transform.position = station.Position.transform.position;

        // SetIcon reads Station, so Station has to be assigned before this call.
        SetIcon();
    }

    public void SettleAnim()
    {
        SettleSpriteAnim.SetActive(true);
        SettleSpriteAnim.GetComponent<Animator>().Play("SettleAnimation");
        // The coroutine hides the animation object two seconds later. A second call within that
        // time starts another coroutine, and whichever finishes first hides it.
        StartCoroutine(DisableAnim());
    }

    private IEnumerator DisableAnim()
    {
        yield return new WaitForSeconds(2);
        SettleSpriteAnim.SetActive(false);
    }

    public void Recolor()
    {
        // Only the first tk2dSprite found on this object or its children is recoloured.
        var spr = GetComponentInChildren<tk2dSprite>();

        // Magenta remains for any faction the switch does not list, and Wild gets white at 70%
        // opacity.
        var newColor = Color.magenta;

        switch (Station.Owner.Faction)
        {
            case Faction.Hanse: newColor = Color.yellow; break;
            case Faction.Red: newColor = Color.red; break;
            case Faction.State: newColor = Color.blue; break;
            case Faction.Reich: newColor = Color.grey; break;
            case Faction.Wild: newColor = Color.white; newColor.a = 0.7f; break;
        }
        
        spr.color = newColor;
    }

    public void EyeTrigger()
    {
        // The panel and the main squad indicator are never shown together. The eye icons are
        // rebuilt each time the panel opens, so they match the station's current state.
        if (Eye.activeSelf)
        {
            MainSquadIndicator.SetActive(true);
            Eye.SetActive(false);
        }
        else
        {
            MainSquadIndicator.SetActive(false);
            SetEyeIcons();
            Eye.SetActive(true);
        }
    }

    public void SetEyeIcons()
    {
        // Everything is cleared first so that icons from an earlier call do not linger.
        TurnOffEyeIcons();

        if (_signActivate == true)
        {
            Eye_Exclamation.SetActive(true);
        }
        // Status icons appear only for stations in the human player's list; any other station gets
        // at most the exclamation icon.
        if (MapCore.Map.GetHumanPlayer().Stations.Contains(Station))
        {
            // The combined states are checked from all three flags down to pairs, so exactly one
            // combined icon shows when two or more flags are set. For example, building and
            // starving with an empty garrison shows only Eye_StarveAndBuild. With at most one flag
            // set, the last branch shows that flag's single icon, or none.
            if (Station.BuildingInProgress == true && Station.Starve == true && Station.GetGarrison().Units.Count > 0)
            {
                Eye_StarveAndBuildAndGarrison.SetActive(true);
            }
            else if (Station.BuildingInProgress == true && Station.Starve == true)
            {
                Eye_StarveAndBuild.SetActive(true);
            }
            else if (Station.BuildingInProgress == true && Station.GetGarrison().Units.Count > 0)
            {
                Eye_GarrisonAndBuild.SetActive(true);
            }
            else if (Station.Starve == true && Station.GetGarrison().Units.Count > 0)
            {
                Eye_GarrisonAndStarve.SetActive(true);
            }
            else
            {
                if (Station.GetGarrison().Units.Count > 0)
                {
                    Eye_Garrison.SetActive(true);
                }
                if (Station.Starve == true)
                {
                    Eye_Starve.SetActive(true);
                }
                if (Station.BuildingInProgress == true)
                {
                    Eye_Build.SetActive(true);
                }
            }
        }
    }

    private void TurnOffEyeIcons()
    {
        Eye_Build.SetActive(false);
        Eye_Exclamation.SetActive(false);
        Eye_Garrison.SetActive(false);
        Eye_GarrisonAndBuild.SetActive(false);
        Eye_GarrisonAndStarve.SetActive(false);
        Eye_Starve.SetActive(false);
        Eye_StarveAndBuild.SetActive(false);
        Eye_StarveAndBuildAndGarrison.SetActive(false);
    }

    public void SetIcon()
    {
        // Station index 208 skips all the icon logic and only hides the faction and settle
        // sprites.
        if (Station.Index != 208)
        {
            ResetStationDiplomaticIndicators();
            // When the owner is Faction.Station, both the starve and faction sprites are hidden.
            // Otherwise the starvation sprite replaces the faction sprite while the station
            // starves.
            if (Station.Owner.Faction != Faction.Station)
            {
                if (Station.Starve)
                {
                    StarveSprite.gameObject.SetActive(true);
                    FactionSprite.gameObject.SetActive(false);
                }
                else
                {
                    StarveSprite.gameObject.SetActive(false);
                    if (!FactionSprite.gameObject.activeSelf)
                    {
                        FactionSprite.gameObject.SetActive(true);
                    }
                    var iconData = FactionIcons.FirstOrDefault(x => x.Faction == Station.Owner.Faction);
                    if (iconData != null)
                    {
                        FactionSprite.spriteId = iconData.Icon.spriteId;
                    }
                }
            }
            else
            {
                StarveSprite.gameObject.SetActive(false);
                if (FactionSprite.gameObject.activeSelf)
                {
                    FactionSprite.gameObject.SetActive(false);
                }
            }
            // A settlable station hides the settle icon and returns. Other statuses show it and
            // change its sprite id.
            if (Station.SettleStatus == SettleStatus.Settlable)
            {
                SettleSprite.gameObject.SetActive(false);
                return;
            }
            // For any status other than Settlable the sprite is shown even when no SettleIcons
            // entry matches.
            SettleSprite.gameObject.SetActive(true);
            var settleData = SettleIcons.FirstOrDefault(x => x.SettleStatus == Station.SettleStatus);
            if (settleData != null)
            {
                SettleSprite.spriteId = settleData.Sprite.spriteId;
            }
        }
        else
        {
            FactionSprite.gameObject.SetActive(false);
            SettleSprite.gameObject.SetActive(false);
        }
    }

    public Color GetRelationColor(Faction faction)
    {
        // The checks rely on the ordering of FactionRelation. At or below War gives the war
        // colour, below Neutral the neutral colour, below Friends the friend colour, and Friends
        // or higher the owner colour.
        var relation = MapCore.Map.HumanPlayer.GetRelation(faction);
        if (relation <= FactionRelation.War) return MapCore.MapColorPalette.RelationColors.WarRelation;
        if (relation < FactionRelation.Neutral) return MapCore.MapColorPalette.RelationColors.NeutralRelation;
        if (relation < FactionRelation.Friends) return MapCore.MapColorPalette.RelationColors.FreindRelation;
        else return MapCore.MapColorPalette.RelationColors.OwnerColor;
    }

    public void ResetStationDiplomaticIndicators()
    {
        var squads = Station.Position.Squads;
        // Only visible squads that are not moving count here, the same filter ResetSquadIndicators
        // uses by default.
        var visibleNotMovingSquads = squads.Where(x => x.IsVisible && !x.IsMoving).ToList();

        // A Faction.Station owner with no such squad just hides the indicator and leaves its
        // colour unchanged.
        if (Station.Owner.Faction == Faction.Station && visibleNotMovingSquads.Count < 1)
        {
            if (DiplomaticIndicator != null && DiplomaticIndicator.gameObject.activeSelf && DiplomaticIndicator.gameObject.activeSelf)
            {
                DiplomaticIndicator.gameObject.SetActive(false);
            }

            return;
        }
     
        if (DiplomaticIndicator != null && !DiplomaticIndicator.gameObject.activeSelf && !DiplomaticIndicator.gameObject.activeSelf)
        {
            DiplomaticIndicator.gameObject.SetActive(true);
        }
        Color color;

        if (Station.Owner.Faction != Faction.Station)
        {
            color = GetRelationColor(Station.Owner.Faction);
        } 
        else
        {
            // The relation starts as Neutral. Any squad of the human player makes it Owner;
            // otherwise the first squad whose player is at or below War with the human faction
            // makes it War and ends the search.
            var relation = FactionRelation.Neutral;

            if (visibleNotMovingSquads.Any(x => x.Player == MapCore.Map.HumanPlayer ))
            {
                relation = FactionRelation.Owner;
            } 
            else
            {
                foreach (var squad in visibleNotMovingSquads)
                {
                    if (squad.Player.GetRelation(MapCore.Map.HumanPlayer.Faction) <= FactionRelation.War)
                    {
                        relation = FactionRelation.War;
                        break;
                    }
                }
            }

            color = MapCore.MapColorPalette.GetSquadMapIndicatorColor(relation);
        }

        if (DiplomaticIndicator != null) DiplomaticIndicator.color = color;
    }

    public void CheckSquadMapIndicator(List<Squad> squadsOnStation)
    {
        // The spawn indicator shows only on a Faction.Station station with at least one visible,
        // non-moving squad; every other case falls through and hides it.
        if (Station.Owner.Faction == Faction.Station)
        {
            if (squadsOnStation.Any(x => x.IsVisible && !x.IsMoving))
            {
                if (!SpawnIndicator.gameObject.activeSelf)
                {
                    SpawnIndicator.gameObject.SetActive(true);
                }
                if (squadsOnStation.Any(x => x.Player == MapCore.Map.HumanPlayer))
                {
                    // The camp sprite is used if any squad in the list belongs to the human
                    // player.
                    SpawnIndicator.SetSprite("camp-indicator");
                }
                else
                {
                    // Every branch of this switch sets the squad-indicator sprite.
                    switch (squadsOnStation[0].Player.Faction)
                    {
                        case Faction.Wild:
                        case Faction.Botanist:
                            SpawnIndicator.SetSprite("squad-indicator");
                            break;
                        default:
                            SpawnIndicator.SetSprite("squad-indicator");
                            break;
                    }
                }
                return;
            }
        }
        if (SpawnIndicator.gameObject.activeSelf) SpawnIndicator.gameObject.SetActive(false);
    }

    public void ResetSquadIndicators(List<Squad> squads = null)
    {
        // With no list given, the visible, non-moving squads at the station's position are used. A
        // list that is passed in is used exactly as given.
        if (squads == null) squads = Station.Position.Squads.Where(x => x.IsVisible && !x.IsMoving).ToList();

        CheckSquadMapIndicator(squads);

        var colors = new List<Color>(squads.Count);

        foreach (var squad in squads)
        {
            var color = GetRelationColor(squad.Player.Faction);
            color.a = MapCore.MapColorPalette.RelationColors.SquadAlphaColor;
            colors.Add(color);
        }

        // Equal colours form one group, and groups come out in the order each colour first
        // appears.
        var grouppedIndicators = colors.GroupBy(x => x);

        var spriteIndex = 0;

        // The first pass gives each distinct colour one indicator, so every relation shows before
        // any colour repeats. Example: colours A, A, B with four indicators yield A and B in this
        // pass, A in the next, and the fourth indicator is hidden.
        foreach (var colorGroup in grouppedIndicators)
        {
            if (!SquadIndicators[spriteIndex].gameObject.activeSelf)
            {
                SquadIndicators[spriteIndex].gameObject.SetActive(true);
            }

            SquadIndicators[spriteIndex].color = colorGroup.Key;
            ++spriteIndex;

            // Returning here skips the hiding loop, which is fine because every indicator is
            // already in use.
            if (spriteIndex >= SquadIndicators.Count)
            {
                return;
            }
        }

        foreach (var colorGroup in grouppedIndicators)
        {

            // The loop starts at 1 because one indicator of each colour was already placed in the
            // first pass.
            for (var i = 1; i < colorGroup.Count(); ++i)
            {
                if (!SquadIndicators[spriteIndex].gameObject.activeSelf)
                {
                    SquadIndicators[spriteIndex].gameObject.SetActive(true);
                }

                SquadIndicators[spriteIndex].color = colorGroup.Key;
                ++spriteIndex;

                if (spriteIndex >= SquadIndicators.Count)
                {
                    return;
                }

            }
        }
        // Indicators left over after all squads are placed get hidden.
        for (int i = spriteIndex; i < SquadIndicators.Count; ++i)
        {
            if (SquadIndicators[i].gameObject.activeSelf)
            {
                SquadIndicators[i].gameObject.SetActive(false);
            }
        }
    }

    private IEnumerator SelectPointCor()
    {
        // While this station stays the selected map point, the coroutine restarts itself after
        // each fixed update and keeps SelectedSprite shown. Once another point is selected, the
        // sprite is hidden and the chain stops.
        if (Station == MapCore.Map.SelectedMapPoint.GetStation())
        {
            if (Station.Index == 208)
            {
                // For index 208 the selection sprite's scale is set to 0.005 on every pass while
                // it is selected.
                SelectedSprite.GetComponent<tk2dSprite>().scale = new Vector3(0.005f, 0.005f, 0.005f);
            }
            SelectedSprite.SetActive(true);
        }
        else
        {
            SelectedSprite.SetActive(false);
            yield break;
        }
        yield return new WaitForFixedUpdate();
        StartCoroutine(SelectPointCor());
    }

    public void SelectPoint()
    {
        // Each call starts its own chain, and every chain ends only once a different point is
        // selected.
        StartCoroutine(SelectPointCor());
    }

    public void ShowStationCaptureDialog(Player newOwner)
    {
        // The dialog appears only when the new owner is not human. It shows the localized
        // station-lost text, then the localized station name, with one close button.
        if (!newOwner.IsHuman)
        {
            var dialog = MapCore.InterfaceManager.ShowInterface<DialogWindowNGUI>(false);
            var text = GlobalSettings.Localization.LocalizeString("station-lost-dialog") + " " + GlobalSettings.Localization.LocalizeStationName(Station.Position.SysName);
            dialog.Initialize(string.Empty, text, new string[] { GlobalSettings.Localization.LocalizeString("ui-close") });
        } 
    }

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
    }

    public override void OnPoolDeactivation()
    {
    }
}
