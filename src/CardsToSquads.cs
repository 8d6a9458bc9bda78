/*
 * Lets the player place a unit card into a squad. Initialize stores the card and raises to full
 * alpha each squad sprite whose name matches a named squad of the human player.
 * onBunkerGarrisonClick adds the unit to the first squad at map point 208, and OnSquadClick adds
 * it to the squad picked through DefineSquads.spritename, creating a new Assault squad at that
 * point when no player squad matches. Each successful add sets the card's cardcondition to 1,
 * saves it with CardsManager.GlobalCardSave and closes the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
public class CardsToSquads : BaseInterface {

public UISprite[] Squads;
public UITable table;
    private Action   _squadAction;
	public UnitCardsCollection currentunit;
	public GameObject NotSpace;
	public GameObject PleaseWait;
	/// <summary>
	/// Set on an accepted click and cleared by Initialize and CloseNotSpace, so repeated taps
	/// cannot add the same card twice.
	/// </summary>
	private bool isClicked = false;
	
	public void Initialize(UnitCardsCollection unit)
	{
	isClicked=false;
	table.Reposition();
	currentunit=unit;
	Debug.Log("CardsToSquads init");
		List<Squad> playersquads = MapCore.Map.GetHumanPlayer().Squads;
			for(int squadIndex = 0; squadIndex < playersquads.ToArray().Length; squadIndex++) 
			{
						if (playersquads.ToArray()[squadIndex].SquadName!=SquadName.NONE)
						{
							for(int spriteIndex = 0; spriteIndex < Squads.Length; spriteIndex++) 
							{
								// Squad sprites are matched by name: "icon-player-squad-" plus the
								// lower-cased SquadName.
								if (Squads[spriteIndex].spriteName=="icon-player-squad-"+playersquads.ToArray()[squadIndex].SquadName.ToString().ToLower())
								{
								Squads[spriteIndex].alpha=1;
								}
							}
						}
			}
	}
	
	public void CloseWnd()
	{
		BackButtonWork=true;
		OnButtonBackPush();
	}

	public void CloseNotSpace()
	{
		isClicked=false;
		NotSpace.SetActive(false);
	}
	
	public void onBunkerGarrisonClick()
	{
		// A full squad shows NotSpace; isClicked stays false on this path, so the player can try
		// again.
		if (MapCore.Map.GetPoint(208).Squads[0].Units.Count==Constants.MaxSquadCapacity)
		{
		NotSpace.SetActive(true);
		}
		if (!isClicked)
		{
			if (MapCore.Map.GetPoint(208).Squads[0].Units.Count<Constants.MaxSquadCapacity)
			{
			BackButtonWork=false;
			PleaseWait.SetActive(true);
			isClicked=true;
			UnitXMLData unitXmlData = new UnitXMLData(GameCore.DataBase.Units[currentunit.cardsys], currentunit.cardlvl, true, currentunit);
			UnitData unit = new UnitData(unitXmlData, null, 0);
			MapCore.Map.GetPoint(208).Squads[0].AddNewUnit(unit, -1);
			currentunit.cardcondition=1;
			CardsManager.GlobalCardSave(currentunit);
			CloseWnd();
			}
		}
	}
	
	public void OnSquadClick()
	{
		if (!isClicked)
		{
			isClicked=true;
			// isClicked is set before the capacity check, so after a full-squad refusal only
			// CloseNotSpace allows another click.
			UnitXMLData unitXmlData = new UnitXMLData(GameCore.DataBase.Units[currentunit.cardsys], currentunit.cardlvl, true, currentunit);
			UnitData unit = new UnitData(unitXmlData, null, 0);
			// The target is found by rebuilding each squad's sprite name and comparing it with
			// DefineSquads.spritename; only the first match is used.
			IEnumerable<Squad> matchingSquads = MapCore.Map.GetHumanPlayer().Squads.Where(x => "icon-player-squad-"+x.SquadName.ToString().ToLower()==DefineSquads.spritename);
				if (matchingSquads.Count()!=0)
				{
						if (matchingSquads.ToArray()[0].Units.Count==Constants.MaxSquadCapacity)
						{
						NotSpace.SetActive(true);
						}
						if (matchingSquads.ToArray()[0].Units.Count<Constants.MaxSquadCapacity)
						{
						BackButtonWork=false;
						PleaseWait.SetActive(true);
						matchingSquads.ToArray()[0].AddNewUnit(unit, -1);
						currentunit.cardcondition=1;
						CardsManager.GlobalCardSave(currentunit);
						CloseWnd();
						}
				}
				else
				{
					BackButtonWork=false;
					PleaseWait.SetActive(true);
					MapPoint bunkerPoint = MapCore.Map.GetPoint(208);
					IEnumerable<Squad> garrisons = MapCore.Map.GetPoint(208).Squads.Where(x => x.SquadType==SquadType.Garissoned);
			SquadData data = SquadData.CopyData(garrisons.ToArray()[0].GenerateData());
			
			// No player squad matches, so a new Assault squad is made at the point and named from
			// the sprite name; a sprite other than the four listed leaves the generated name as
			// is.
			Squad newSquad = MapCore.Map.SquadManager.GenerateNewSquad(MapCore.Map.HumanPlayer, bunkerPoint, SquadType.Assault);
			
				if (DefineSquads.spritename=="icon-player-squad-wayfinders")
				{
					newSquad.SquadName=SquadName.WayFinders;
				}
				if (DefineSquads.spritename=="icon-player-squad-assassins")
				{
					newSquad.SquadName=SquadName.Assassins;
				}
				if (DefineSquads.spritename=="icon-player-squad-maradeur")
				{
					newSquad.SquadName=SquadName.Maradeur;
				}
				if (DefineSquads.spritename=="icon-player-squad-tunnelcrazy")
				{
					newSquad.SquadName=SquadName.TunnelCrazy;
				}
			
			newSquad.AddNewUnit(unit, -1);
			// Refreshes the squad and the map point so the new squad shows on the map.
			newSquad.Refresh();
			MapCore.Map.MapGui.RefreshMapPoint(bunkerPoint);
			currentunit.cardcondition=1;
			CardsManager.GlobalCardSave(currentunit);
					CloseWnd();
				}
		}
	}
}
