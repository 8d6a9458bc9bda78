/// <summary>
/// Fills the station summary page from one station. The faction icon and faction name come from the
/// owner's faction, and the station name is localized from its position's SysName. The size and
/// worker labels are written only when Slots or Workers is non-null, so a null list leaves the
/// previous text in place. Food and bullet upkeep from UpkeepResources are printed as they are, and
/// coloured positive only above zero, so a Food of 0 is drawn in the negative colour. Storage
/// capacity is printed last, and Cleanup has nothing to release.
/// </summary>
public class UIPageStationOverview : UIPaperPage<Station>
{
    [UnityEngine.SerializeField]
    private UISprite _factionIcon;
    [UnityEngine.SerializeField]
    private UILabel _stationNameLabel;
    [UnityEngine.SerializeField]
    private UILabel _factionNameLabel;
    [UnityEngine.SerializeField]
    private UILabel _stationSizeLabel;
    [UnityEngine.SerializeField]
    private UILabel _workersTotalLabel;
    [UnityEngine.SerializeField]
    private UILabel _workersSlavedLabel;
    [UnityEngine.SerializeField]
    private UILabel _incomeBulletsLabel;
    [UnityEngine.SerializeField]
    private UILabel _incomeFoodLabel;
    [UnityEngine.SerializeField]
    private UILabel _storageCapacityLabel;

    protected override void OnInitialized(Station station)
    {
        _factionIcon.spriteName = GlobalSettings.CreateBigFactionIconName(station.Owner.Faction);

        _stationNameLabel.text = GlobalSettings.Localization.LocalizeStationName(station.Position.SysName);
        _factionNameLabel.text = GlobalSettings.Localization[GlobalSettings.CreateFactionNameKey(station.Owner.Faction)];

        if(station.Slots != null)
        {
            _stationSizeLabel.text = station.Slots.Count.ToString();
        }

        if(station.Workers != null)
        {
            _workersTotalLabel.text = station.Workers.Count.ToString();
            _workersSlavedLabel.text = station.FreeWorkers.Count.ToString();
        }

        var spend = station.UpkeepResources();
        _incomeFoodLabel.text = spend.Food.ToString();
        _incomeFoodLabel.color = spend.Food > 0f ? ColorPalet.Instance.JournalColors.PositiveIncome : ColorPalet.Instance.JournalColors.NegativeIncome;

        _incomeBulletsLabel.text = spend.Money.ToString();
        _incomeBulletsLabel.color = spend.Money > 0f ? ColorPalet.Instance.JournalColors.PositiveIncome : ColorPalet.Instance.JournalColors.NegativeIncome;

        _storageCapacityLabel.text = station.StorageCapacity.ToString();
	}

    public override void Cleanup()
    {
    }
}
