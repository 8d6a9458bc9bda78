using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A building's card: what it costs, how long it takes, what it produces and its workers; for a
/// building already on the station, its state and the demolish and stop buttons. The station
/// window's building tab acts on its buttons; in the journal the build button builds here.
/// </summary>
public class UIPageBuildingInfo : UIPaperPage<Station, BuildingOriginalData, Building>
{
    /// <summary>
    /// The owner of the last station shown cannot pay for the building shown: building opens the
    /// NotEnoughBullets window instead.
    /// </summary>
    public static bool notenoughbullets;

    /// <summary>
    /// Raised when the journal's build button has started the building.
    /// </summary>
    public Action ActionConfirmed;

    [SerializeField]
    private UISprite _icon;
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _description;
    [SerializeField]
    private UILabel _bulletsCost;
    [SerializeField]
    private UILabel _foodCost;
    [SerializeField]
    private UILabel _buildTime;
    [SerializeField]
    private UILabel _bulletsIncome;
    [SerializeField]
    private UILabel _foodIncome;
    [SerializeField]
    private UILabel _workers;
    [SerializeField]
    private UILabel _state;
    [SerializeField]
    private UIButton _buildButton;
    [SerializeField]
    private UIButton _demolishButton;
    [SerializeField]
    private UIButton _stopButton;
    [SerializeField]
    private UILabel _stopButtonLabel;

    /// <summary>
    /// The building shown, built or not.
    /// </summary>
    public BuildingOriginalData Original
    {
        get { return ContextArg2; }
    }

    /// <summary>
    /// The building on the station; null for one that is not built.
    /// </summary>
    public Building Building
    {
        get { return ContextArg3; }
    }

    /// <summary>
    /// A building not yet on the station offers the build button, enabled when the station meets
    /// its requirements; one on the station offers demolish, and once finished, stop or resume.
    /// </summary>
    protected override void OnInitialized(Station station, BuildingOriginalData original, Building building)
    {
        notenoughbullets = !original.CheckResourceReq(station.Owner);

        _icon.spriteName = GlobalSettings.CreateBuildingIconName(original);
        _name.text = GlobalSettings.Localization.LocalizeString(original.LocalKey);
        _description.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateBuildingShortDescription(original));
        _bulletsCost.text = original.ResourceReq.Money.ToString(CultureInfo.InvariantCulture);
        _foodCost.text = original.ResourceReq.Food.ToString(CultureInfo.InvariantCulture);
        _buildTime.text = string.Format(GlobalSettings.Localization.LocalizeString("building-build-time"), original.BuildTime);
        _bulletsIncome.text = original.ProductionAdditions.Money.ToString(CultureInfo.InvariantCulture);
        _foodIncome.text = original.ProductionAdditions.Food.ToString(CultureInfo.InvariantCulture);
        _workers.text = original.Workers.ToString(CultureInfo.InvariantCulture);

        _buildButton.gameObject.SetActive(building == null);
        _buildButton.isEnabled = building == null && original.AvailableForPurchase(station);
        _demolishButton.gameObject.SetActive(building != null);
        _stopButton.gameObject.SetActive(building != null && building.IsConstucted);
        _stopButtonLabel.gameObject.SetActive(_stopButton.gameObject.activeSelf);

        if (building == null)
        {
            _state.text = string.Empty;
            return;
        }

        _stopButtonLabel.text = GlobalSettings.Localization.LocalizeString(building.StopedByPlayer ? "ui_button_resume" : "ui_button_stop");
        if (!building.IsConstucted)
        {
            _state.text = string.Format(GlobalSettings.Localization.LocalizeString("building-state-construction"), building.TurnsLeft);
        }
        else if (building.IsStarving)
        {
            _state.text = string.Format(GlobalSettings.Localization.LocalizeString("building-info-starve-text"), Constants.StarvingTime - building.StarveCounter + 1);
        }
        else if (building.StopedByPlayer)
        {
            _state.text = GlobalSettings.Localization.LocalizeString("building-info-power-off-text");
        }
        else if (building.NotEnouthWorkers)
        {
            _state.text = GlobalSettings.Localization.LocalizeString("building-info-no-workers-text");
        }
        else
        {
            _state.text = string.Empty;
        }
    }

    /// <summary>
    /// The journal's build button: the owner pays and the construction starts, unless the owner
    /// cannot pay, when the NotEnoughBullets window opens.
    /// </summary>
    public void OnBuildClick()
    {
        if (notenoughbullets)
        {
            MapCore.InterfaceManager.ShowInterface("NotEnoughBullets");
            return;
        }

        ContextArg1.ConstructBuilding(ContextArg2, true, false);
        if (ActionConfirmed != null)
        {
            ActionConfirmed();
        }
    }

    public override void Cleanup()
    {
        ActionConfirmed = null;
    }
}
