/*
 * Shows one faction's diplomatic standing toward the human player and lets the player buy a better
 * relation or declare war. Initialize stores the faction, and Refresh rebuilds every widget from
 * the live map state: the current and next relation tier, the progress bar between them, the
 * faction's enemies and which buttons are enabled. The money and war handlers change the relation
 * on both players, raise OnRelationChanged and then call Refresh again. Refresh reads _faction, so
 * Initialize must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPageFactionInfo : UIPaperPage
{
    #region Inspector

    [SerializeField]
    private UIWidget _container;

    [SerializeField]
    private UISprite _factionSprite;

    [SerializeField]
    private UILabel _factionName;

    [SerializeField]
	private UILabel _currentRelationValue;

    [SerializeField]
    private UILabel _currentRelationDesc;

    [SerializeField]
    private UILabel _nextRelationValue;

    [SerializeField]
    private UILabel _nextRelationTitle;

	[SerializeField]
    private UILabel _relationBarCurValue;

	[SerializeField]
    private UILabel _relationBarNextValue;

    [SerializeField]
    private UIButton _giveMoneyButton;

    [SerializeField]
    private UIButton _warButton;

    [SerializeField]
    private UISlider _relationBar;

	[SerializeField]
	private GameObject _noDiplomacyPlug;

	[SerializeField]
	private List<UISprite> _enemies;

    #endregion

    public Action<Faction> OnRelationChanged;

    private Faction _faction;

    public void SetVisible(bool isVisible)
    {
        // The container stays active and is only made transparent, so its children keep their
        // state while hidden.
        _container.alpha = isVisible?1:0;
    }

    public void Initialize(Faction faction)
    {
        _faction = faction;
        Refresh();
    }

    public void Refresh()
    {
        // The icon and name are set before the player lookup, so they still update when the
        // faction has no player on the map.
        _factionSprite.spriteName = GlobalSettings.CreateBigFactionIconName(_faction);
        _factionName.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateFactionNameKey(_faction));

        var player = MapCore.Map.GetPlayer(_faction);
        if (player == null)
        {
            // With no player, the relation widgets, enemies and buttons keep whatever the previous
            // Refresh left on them.
            return;
        }

        // This is the other faction's relation toward the human player's faction, not the reverse.
        var curRelation = player.GetRelation(MapCore.Map.HumanPlayer.Faction);
        var curRelationString = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateRelationNameKey(curRelation));
        _currentRelationValue.text = curRelationString;
        _currentRelationValue.color = MapCore.MapColorPalette.GetRelationColor(curRelation);
        _currentRelationDesc.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateRelationStoryKey(curRelation));

        // At Friend or above there is no higher tier to buy, so the progress widgets are hidden
        // and giving money is disabled.
        if (curRelation >= FactionRelation.Friend)
        {
            _nextRelationValue.gameObject.SetActive(false);
            _nextRelationTitle.gameObject.SetActive(false);
			_relationBarCurValue.gameObject.SetActive(false);
			_relationBarNextValue.gameObject.SetActive(false);
            _relationBar.gameObject.SetActive(false);
            _giveMoneyButton.isEnabled = false;
        }
        else
        {
			_relationBarCurValue.gameObject.SetActive(true);
			_relationBarNextValue.gameObject.SetActive(true);
            _nextRelationTitle.gameObject.SetActive(true);
            _nextRelationValue.gameObject.SetActive(true);
            _relationBar.gameObject.SetActive(true);
            // The affordability check happens only here, through the button state, because
            // OnButtonMoneyPush deducts the cost without checking it.
            _giveMoneyButton.isEnabled = MapCore.Map.HumanPlayer.Resources.Money >= Constants.RelationStepCost;
			_relationBarCurValue.text = curRelationString;
            _relationBarCurValue.color = MapCore.MapColorPalette.GetRelationColor(curRelation);

            var relations = Enum.GetValues(typeof(FactionRelation)).Cast<FactionRelation>().ToList();

            // The enum values act as thresholds on the relation scale. Friend is greater than
            // curRelation in this branch, so a next tier is always found here.
            var nextRelation = relations.FirstOrDefault(x => x > curRelation);
            var nextRelationString = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateRelationNameKey(nextRelation));
            _nextRelationValue.text = nextRelationString;
            _nextRelationValue.color = MapCore.MapColorPalette.GetRelationColor(nextRelation);
            _relationBarNextValue.text = nextRelationString;
            _relationBarNextValue.color = MapCore.MapColorPalette.GetRelationColor(nextRelation);

            // The bar shows how far the raw relation value has moved from the current tier's
            // threshold toward the next one. For example, thresholds of 20 and 40 with a value of
            // 30 give (30 - 20) / (40 - 20) = 0.5.
            var barValue = (float)(player.GetRelationValue(MapCore.Map.HumanPlayer.Faction) - (int) curRelation)/
                      (float)((int) nextRelation - (int) curRelation);

            _relationBar.value = barValue;
        }
        // War can be declared only while the relation is still above War.
        _warButton.isEnabled = curRelation > FactionRelation.War;

        // Enemies are players whose relation toward this faction is War or lower. Wild is dropped
        // from that list.
        var enemies = MapCore.Map.Players.Where(x => x.GetRelation(_faction) <= FactionRelation.War).ToList();
	    enemies.RemoveAll(x => x.Faction == Faction.Wild);
        // Slots are filled in player order and unused slots are hidden. Enemies beyond the number
        // of slots are not shown.
        for (var counter = 0; counter < _enemies.Count; counter++)
        {
			if (counter < enemies.Count)
			{
				_enemies[counter].gameObject.SetActive(true);
				_enemies[counter].spriteName = GlobalSettings.CreateBigFactionIconName(enemies[counter].Faction);
			}
			else
			{
				_enemies[counter].gameObject.SetActive(false);
			}
        }

        // Without diplomacy, both action buttons are hidden and a plug shows instead. The
        // activeSelf checks skip SetActive calls that would not change anything.
        if (!player.DiplomacyAvailable)
        {
			if (_giveMoneyButton.gameObject.activeSelf)
			{
				_giveMoneyButton.gameObject.SetActive(false);
			}

			if (_warButton.gameObject.activeSelf)
			{
				_warButton.gameObject.SetActive(false);
			}

			if (!_noDiplomacyPlug.gameObject.activeSelf)
			{
				_noDiplomacyPlug.gameObject.SetActive(true);
			}
        }
        else
        {
			if (!_giveMoneyButton.gameObject.activeSelf)
			{
				_giveMoneyButton.gameObject.SetActive(true);
			}

			if (!_warButton.gameObject.activeSelf)
			{
				_warButton.gameObject.SetActive(true);
			}

			if (_noDiplomacyPlug.gameObject.activeSelf)
			{
				_noDiplomacyPlug.gameObject.SetActive(false);
			}
        }
    }

    public void OnButtonMoneyPush()
    {
        // In campaign index 1, tutorial objects are removed before the action runs.
        if (MenuLoader.CampaignIndex == 1) 
        {
            TutoralObject.DestroyObjects (true);
        }
        var player = MapCore.Map.Players.FirstOrDefault(x => x.Faction == _faction);
        if (player == null)
        {
            return;
        }

        // The relation is raised on the other faction's side, then read back and copied to the
        // human player's side so both sides hold the same value.
        player.IncreaseRelation(MapCore.Map.HumanPlayer.Faction, Constants.RelationStepValue);
        var value = player.GetRelationValue(MapCore.Map.HumanPlayer.Faction);
        MapCore.Map.HumanPlayer.SetRelations(player.Faction, value);
        MapCore.Map.HumanPlayer.Resources.Money -= Constants.RelationStepCost;

        if (OnRelationChanged != null)
        {
            OnRelationChanged(player.Faction);
        }

        Refresh();
    }

    public void OnWarButtonPush()
    {
        if (MenuLoader.CampaignIndex == 1) 
        {
            TutoralObject.DestroyObjects (true);
        }
        var player = MapCore.Map.Players.FirstOrDefault(x => x.Faction == _faction);
        if (player == null)
        {
            return;
        }
        // The war declaration itself runs only after the dialog is confirmed.
        WaitForConfurm(player);
    }

    public void WaitForConfurm(Player warPlayer)
    {
        // These are human squads sitting at stations that the future enemy owns. They are named in
        // the warning text.
        var squadList = MapCore.Map.HumanPlayer.Squads.Where(x => x.CurrentStation != null && x.CurrentStation.Owner == warPlayer).ToList();

        var window = MapCore.InterfaceManager.ShowInterface<DialogWindowNGUI>(false);

        var confurmString = GlobalSettings.Localization.LocalizeString("ui-yes");

        var questionString = string.Empty;
        if (squadList.Count > 0)
        {
            questionString = GlobalSettings.Localization.LocalizeString("dialog-war-squads-destroy");
            for (int i = 0; i < squadList.Count; i++)
            {
                // Every squad name but the last is followed by a comma, and the last by a period.
                // For two squads the text becomes " [000000]A[-], [000000]B[-]." The brackets are
                // NGUI colour tags around each name.
                var ending = i < squadList.Count - 1 ? ',' : '.';
                questionString += " [000000]" + GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateSquadNameKey(squadList[i].SquadName)) + "[-]" + ending;
            }
        }

        questionString += " " + GlobalSettings.Localization.LocalizeString("dilog_window_confurm");

        window.Initialize(string.Empty,
            questionString,
            GlobalSettings.Localization.LocalizeString("ui-no"),
            confurmString);

        // The dialog reports the clicked button's text, so confirmation is detected by comparing
        // it, case-insensitively, with the localized "yes" label.
        window.OnButtonClick += confurmation =>
            {
                if (confurmation.Equals(confurmString, StringComparison.InvariantCultureIgnoreCase))
                {
                    // War is set on both sides so that each player's view of the relation stays in
                    // step.
                    warPlayer.SetRelations(MapCore.Map.HumanPlayer.Faction, FactionRelation.War);
                    MapCore.Map.HumanPlayer.SetRelations(warPlayer.Faction, FactionRelation.War);

                    if (OnRelationChanged != null)
                    {
                        OnRelationChanged(warPlayer.Faction);
                    }
                    Refresh();
                }
            };
    }

    public override void Cleanup()
    {
        // The owning paper control adds a handler each time it shows this page, so clearing here
        // keeps handlers from piling up.
        OnRelationChanged = null;
    }
}
