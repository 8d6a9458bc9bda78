/*
 * Fills the station overview labels from the station, its owner's faction and its upkeep totals.
 * Size and building counts come from the Slots and Buildings lists, and their labels keep their
 * previous text if a list is null. Income labels get a sign and a color from the ColorPalet
 * journal colors.
 */
using UnityEngine;

/// <summary>
/// Обзор системы/
/// </summary>
public class StationOverviewTabNGUI : MonoBehaviour {
	
	[SerializeField] UISprite _factionIcon;
	[SerializeField] UILabel _stationNameLabel;
	[SerializeField] UILabel _factionNameLabel;
	[SerializeField] UILabel _stationSizeLabel;
	[SerializeField] UILabel _stationBuildingLabel;

	[SerializeField] UILabel _incomeBulletsLabel;
	[SerializeField] UILabel _incomeFoodLabel;
	[SerializeField] UILabel _storageCapacityLabel;

	[SerializeField] UILabel _stationDesc;


	public void Initialize( Station station )
	{
		_factionIcon.spriteName = GlobalSettings.CreateBigFactionIconName( station.Owner.Faction );
		_stationNameLabel.text = GlobalSettings.Localization.LocalizeStationName( station.Position.SysName );
		_factionNameLabel.text = GlobalSettings.Localization[GlobalSettings.CreateFactionNameKey( station.Owner.Faction )];

		if( station.Slots != null ){
			_stationSizeLabel.text = station.Slots.Count.ToString();
		}

		if( station.Buildings != null ){
			_stationBuildingLabel.text = station.Buildings.Count.ToString();
		}

		_stationDesc.text = GlobalSettings.Localization.LocalizeString( GlobalSettings.CreateStationStoryKey(station) );

		var resourcesContainer = station.UpkeepResources();

		// Only positive values get a "+" prefix and the positive color. For example, Food 5 shows
		// "+5" in the positive color, while 0 shows "0" in the negative color.
		if( resourcesContainer.Food > 0 ){
			_incomeFoodLabel.text = "+"+resourcesContainer.Food.ToString();
		} else {
			_incomeFoodLabel.text = resourcesContainer.Food.ToString();
		}
		_incomeFoodLabel.color = resourcesContainer.Food > 0 ? ColorPalet.Instance.JournalColors.PositiveIncome : ColorPalet.Instance.JournalColors.NegativeIncome;

		// Money follows the same rule, but prepends the "+" to the already formatted text.
		_incomeBulletsLabel.text = resourcesContainer.Money.ToString();
		if( resourcesContainer.Money > 0 ){
			_incomeBulletsLabel.text = "+"+_incomeBulletsLabel.text;
		}
		_incomeBulletsLabel.color =  resourcesContainer.Money > 0 ? ColorPalet.Instance.JournalColors.PositiveIncome : ColorPalet.Instance.JournalColors.NegativeIncome;

		_storageCapacityLabel.text = station.StorageCapacity.ToString();

	}

}
