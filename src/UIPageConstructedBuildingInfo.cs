/*
 * Fills one journal page for a building on a station: name, icon, short description, unlockable
 * units, bullet and food income, worker counts and an alert. It then sets up the stop and confirm
 * buttons from the action list. On a station not owned by the human player, both buttons are
 * disabled. The stop button toggles production at once, while the confirm button opens a yes/no
 * dialog through WaitForConfurm and, on yes, may demolish the building. Both paths report back
 * through ActionConfirmed, which Cleanup clears.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Страница с основной информацией о строении.
/// и его кнопки управления.
/// </summary>
public class UIPageConstructedBuildingInfo :
    UIPaperPage<Building, Station, List<BuildingActionDefinition>>
{
    /// <summary>
    /// Raised with null after the stop button and with the chosen action after a yes in the confirm
    /// dialog, so listeners must accept null.
    /// </summary>
    public Action<BuildingActionDefinition> ActionConfirmed;

    [SerializeField]
    private UISprite _icon;
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _bulletsIncome;
    [SerializeField]
    private UILabel _foodIncome;
    [SerializeField]
    private UILabel _workers;
    [SerializeField]
    private UILabel _unlockUnitsLabel;
    [SerializeField]
    private List<UIUnlockUnitItem> _unlockUnitItems;

    [SerializeField]
    private UIButton _confirmButton;
    [SerializeField]
    private UILabel _confirmButtonLabel;
    [SerializeField]
    private UILabel _confirmErrorLabel;
    [SerializeField]
    private UIButton _stopButton;
    [SerializeField]
    private UILabel _stopButtonLabel;
    [SerializeField]
    private UILabel _stopButtonErrorLabel;

    [SerializeField]
    private UILabel _allertLabel;

    [SerializeField]
    private UILabel _shortDescriptionUp;
    [SerializeField]
    private UILabel _shortDescriptionDown;

    /// <summary>
    /// Kept from OnInitialized because the button handlers act on this building after the page is
    /// shown.
    /// </summary>
    private Building _building;

    protected override void OnInitialized(Building building, Station station, List<BuildingActionDefinition> actions)
    {
        _building = building;
        _unlockUnitsLabel.gameObject.SetActive(false);
        var data = building.Original;
        // The short description goes to the upper label unless at least one unlockable unit is
        // shown. In that case it moves to the lower label below the unit list.
        UILabel shrotTextLabel = _shortDescriptionUp;
        _shortDescriptionUp.gameObject.SetActive(false);
        _shortDescriptionDown.gameObject.SetActive(false);
        if (data.UnitsToHire != null)
        {
            // Null entries are dropped first, so a list like A, null, B fills two item widgets.
            // Entries beyond the number of widgets are not shown.
            var items = data.UnitsToHire.Where(x => x != null).ToList();

            for (int i = 0; i < _unlockUnitItems.Count; i++)
            {
                if(i < items.Count)
                {
                    // The unlock label was hidden above, so the first shown unit turns it on and
                    // switches the description target; later units skip this step.
                    if(!_unlockUnitsLabel.gameObject.activeInHierarchy)
                    {
                        _unlockUnitsLabel.gameObject.SetActive(true);
                        shrotTextLabel = _shortDescriptionDown;
                    }

                    _unlockUnitItems[i].gameObject.SetActive(true);
                    // Each entry's SysName is looked up in the game's unit database to build its
                    // item.
                    _unlockUnitItems[i].Initialize(GameCore.DataBase.Units[items[i].SysName]);
                }
                else
                {
                    _unlockUnitItems[i].gameObject.SetActive(false);
                }
            }
        }

        
        shrotTextLabel.gameObject.SetActive(true);
        shrotTextLabel.text = GlobalSettings.Localization[GlobalSettings.CreateBuildingShortDescription(data)];
        _icon.spriteName = GlobalSettings.CreateBuildingIconName(data);
        _name.text = GlobalSettings.Localization.LocalizeString(data.LocalKey);

        // Shows a dash for an inactive building, missing production data, or money under 0.5 in
        // magnitude. Otherwise the value is truncated toward zero: 3.8 shows 3 and -2.7 shows -2.
        if(!building.IsActive || data.ProductionAdditions == null || Math.Abs(data.ProductionAdditions.Money) < 0.5f)
        {
            _bulletsIncome.text = "-";
            _bulletsIncome.color = Color.black;
        }
        else
        {
            var income = (int)data.ProductionAdditions.Money;
            _bulletsIncome.text = income.ToString(CultureInfo.InvariantCulture);
            _bulletsIncome.color = income > 0 
                ? ColorPalet.Instance.JournalColors.PositiveIncome
                : ColorPalet.Instance.JournalColors.NegativeIncome;
        }

        // Each worker whose LivingPlace is this building subtracts one from the food it produces.
        // For example, 3 residents and Food 5 give 2, and 4 residents with no production data give
        // -4. A result of 0 shows a dash.
        var workersTotal = station.Workers.Count(x => x.LivingPlace == building);
        var netFood = -1 * workersTotal;
        var foodProduced = building.Original.ProductionAdditions != null
            ? (int)building.Original.ProductionAdditions.Food
            : 0;

        netFood += foodProduced;

        if (netFood == 0)
        {
            _foodIncome.text = "-";
            _foodIncome.color = Color.black;
        }
        else
        {
            _foodIncome.text = netFood.ToString(CultureInfo.InvariantCulture);
            _foodIncome.color = netFood > 0
                ? ColorPalet.Instance.JournalColors.PositiveIncome
                : ColorPalet.Instance.JournalColors.NegativeIncome;
        }

        // Alerts apply only to finished buildings. They are tested in the order starving, stopped
        // by player, short of workers, so only the first match is shown.
        if(building.IsConstucted)
        {
            string alertText = string.Empty;

            if (building.IsStarving)
            {
                // If StarvingTime were 3 and StarveCounter 1, the text would show 3. The +1 keeps
                // it at 1 when the counter equals StarvingTime.
                var turnsLeft = Constants.StarvingTime - building.StarveCounter + 1;
                alertText = string.Format(
                    GlobalSettings.Localization.LocalizeString(
                        "building-info-starve-text"),
                        turnsLeft.ToString());
            }
            else if(building.StopedByPlayer)
            {
                alertText = GlobalSettings.Localization.LocalizeString(
                    "building-info-power-off-text");
            }
            else if (building.NotEnouthWorkers)
            {
                alertText = GlobalSettings.Localization.LocalizeString(
                    "building-info-no-workers-text");
            }


            if (!string.IsNullOrEmpty(alertText))
            {
                _allertLabel.gameObject.SetActive(true);
                _allertLabel.text = alertText;
            }
        }

        // A negative Workers value means workers are needed, with its magnitude as the count. The
        // label reads employed/needed: -4 with three workers placed here shows 3/4. It uses the
        // negative colour when short of workers or stopped.
        if (data.Workers < 0)
        {
            _workers.color = building.NotEnouthWorkers || building.StopedByPlayer
                ? ColorPalet.Instance.JournalColors.NegativeIncome
                : ColorPalet.Instance.JournalColors.PositiveIncome;

            var need = Math.Abs(data.Workers);
            _workers.text = station.Workers.Count(x => x.WorkPlace == building).ToString(CultureInfo.InvariantCulture) + "/" + need.ToString(CultureInfo.InvariantCulture);
        }
        else if (data.Workers > 0)
        {
            // A positive value shows how many workers live here. Only a stop by the player turns
            // it the negative colour.
            _workers.color = building.StopedByPlayer 
                ? ColorPalet.Instance.JournalColors.NegativeIncome 
                : ColorPalet.Instance.JournalColors.PositiveIncome;

            _workers.text = station.Workers.Count(x => x.LivingPlace == building).ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            // A building with a Workers value of zero shows a dash.
            _workers.text = "-";
            _workers.color = ColorPalet.Instance.JournalColors.NegativeIncome;
        }

        // ContextArg2 is the station. The buttons are set up only when its owner is the human
        // player.
        if(ContextArg2.Owner == MapCore.Map.HumanPlayer)
        {
            _stopButtonLabel.text = GlobalSettings.Localization.LocalizeString(building.StopedByPlayer ? "ui_button_resume" : "ui_button_stop");

            // Each action rewrites the same confirm button, so with several actions the last one
            // decides the label and colours. This matches ConfirmConstuctAction using Last().
            foreach (var action in actions)
            {
                if(action.Action == BuildingAction.Constuct)
                {
                    _confirmButtonLabel.text = GlobalSettings.Localization.LocalizeString("ui_button_build");
                    _confirmButton.defaultColor = ColorPalet.Instance.JournalColors.PositiveButtonNormal;
                    _confirmButton.hover = ColorPalet.Instance.JournalColors.PositiveButtonHover;
                    _confirmButton.pressed = ColorPalet.Instance.JournalColors.PositiveButtonPressed;
                    _confirmButton.disabledColor = ColorPalet.Instance.JournalColors.DisabledControl;

                    // Only whether a first constraint exists matters here. If one exists, the
                    // button is disabled and its label greyed.
                    var error = action.Constraints.FirstOrDefault();
                    if (error != null)
                    {
                        _confirmButtonLabel.color = ColorPalet.Instance.JournalColors.DisabledControl;
                        _confirmButton.defaultColor = ColorPalet.Instance.JournalColors.DisabledControl;
                        _confirmButton.isEnabled = false;
                    }
                    else
                    {
                        _confirmErrorLabel.text = string.Empty;
                    }
                }
                else if (action.Action == BuildingAction.Demolish)
                {
                    _confirmButtonLabel.text = GlobalSettings.Localization.LocalizeString("ui_button_demolish");
                    _confirmButton.defaultColor = ColorPalet.Instance.JournalColors.NegativeButtonNormal;
                    _confirmButton.hover = ColorPalet.Instance.JournalColors.NegativeButtonHover;
                    _confirmButton.pressed = ColorPalet.Instance.JournalColors.NegativeButtonPressed;
                    _confirmButton.disabledColor = ColorPalet.Instance.JournalColors.DisabledControl;

                    var error = action.Constraints.FirstOrDefault();
                    if (error != null)
                    {
                        _confirmButtonLabel.color = ColorPalet.Instance.JournalColors.DisabledControl;
                        _confirmButton.defaultColor = ColorPalet.Instance.JournalColors.DisabledControl;
                        _confirmButton.isEnabled = false;
                    }
                    else
                    {
                        _confirmErrorLabel.text = string.Empty;
                    }
                }
            }
        }
        else
        {
            // On another player's station, both buttons are disabled and their error labels
            // emptied.
            _stopButton.isEnabled = false;
            _confirmButton.isEnabled = false;

            _stopButtonErrorLabel.text = string.Empty;
            _confirmErrorLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Stops the building's production, or resumes it.
    /// </summary>
    public void ConfurmStopAction()
    {
        // Passing the inverse of StopedByPlayer lets one button both stop and resume, matching the
        // label chosen in OnInitialized. Listeners then get null because no action definition
        // applies.
        ContextArg2.SetProductionStatus(_building, !_building.StopedByPlayer);
        if (ActionConfirmed != null)
            ActionConfirmed(null);
    }

    /// <summary>
    /// The confirm button asks before it acts (the last action listed is the one it shows).
    /// </summary>
    public void ConfirmConstuctAction()
    {
        // An empty action list makes Last() throw.
        WaitForConfurm(ContextArg3.Last());
    }

    /// <summary>
    /// Buttons are "no" then "yes"; "yes" demolishes the building (its cost is lost) and raises
    /// ActionConfirmed.
    /// </summary>
    public void WaitForConfurm(BuildingActionDefinition action)
    {
        // The click handler below is attached to this dialog instance, and it captures the action
        // and the localized yes text.
        var window = MapCore.InterfaceManager.ShowInterface<DialogWindowNGUI>(false);
        string confurmString = GlobalSettings.Localization.LocalizeString("ui-yes");
        window.Initialize(string.Empty, GlobalSettings.Localization.LocalizeString("dilog_window_confurm"),
            GlobalSettings.Localization.LocalizeString("ui-no"), confurmString);
        window.OnButtonClick += confurmation =>
        {
            // The answer is matched by its localized text, so only the button labelled with the
            // ui-yes string goes on; every other answer returns silently.
            if (confurmation != confurmString)
                return;
            // Only Demolish changes the game here; a Constuct action only raises ActionConfirmed.
            if (action.Action == BuildingAction.Demolish)
                ContextArg2.DestroyBuilding(_building, true);
            if (ActionConfirmed != null)
                ActionConfirmed(action);
        };
    }

    public override void Cleanup()
    {
        // Removes every subscriber, including the handler UIPaperConstructedBuildingInfo adds with
        // += each time it shows this page.
        ActionConfirmed = null;
    }
}
