/*
 * Static hub that, on first use, builds the shared localization, station tags and user
 * preferences, loads the language stored in the preferences and picks a phone or tablet UI layout
 * for the device. Most of the remaining methods build strings. They turn a faction, building,
 * quest, ability, unit, relation, station or squad into an icon name or a localization key by
 * adding fixed prefixes or suffixes, and some of them lowercase the result. RatingNeeded combines
 * a PlayerPrefs flag, a constant quest list and the map state to decide whether to ask for a
 * rating.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public static class GlobalSettings
{

	/// <summary>
	/// Runs once, before the first member access. UserPreferences must exist before
	/// LoadLocalization, because the language comes from its Localization value cast to
	/// GameLocalization.Language. If any step throws, only the message is written to the console,
	/// and properties not yet assigned keep their default values; for example, a failure inside
	/// DetectLayout leaves UILayout at its default while Localization is already loaded.
	/// </summary>
	static GlobalSettings()
	{
		try
		{
			Localization = new GameLocalization ();
			StationTags = new StationTags ();
			UserPreferences = new UserPreferences ();
			Localization.LoadLocalization((GameLocalization.Language)UserPreferences.Localization);
			UILayout = DetectLayout ();
		}
		catch(Exception ex)
		{
			Console.WriteLine (ex.Message);
		}
	}

	/// <summary>
	/// These are set only by the static constructor; callers can read them but cannot replace them.
	/// </summary>
	public static StationTags StationTags { get; private set; }
	public static GameLocalization Localization { get; private set; }
	public static UserPreferences UserPreferences { get; private set; }
	public static UILayout UILayout { get; private set; }

	public static void Invalidate()
	{
	}

	/// <summary>
	/// Returns Tablet on Android when the physical screen diagonal is at least 7.9 inches, Phone on
	/// iPhone, WP8 and smaller Android screens, and Tablet on any other platform.
	/// </summary>
	private static UILayout DetectLayout()
	{

		// Detect Device type and layout
		if (Application.platform == RuntimePlatform.Android) {

			// Reads DisplayMetrics through JNI: it takes the current activity from UnityPlayer,
			// then the default display of its window manager, and getMetrics fills the metrics
			// object in place.
			AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaClass DisplayMetrics = new AndroidJavaClass("android.util.DisplayMetrics");
			AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
			
			AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager");
			AndroidJavaObject defaultDisplay = windowManager.Call<AndroidJavaObject>("getDefaultDisplay");

			defaultDisplay.Call("getMetrics", metrics);

			// dots per inch
			float dpixInch = metrics.Get <float>("xdpi");
			float dpiyInch = metrics.Get <float>("ydpi");
	
			// pixels
			int heightPixels = metrics.Get <int>("heightPixels");
			int widthPixels = metrics.Get <int>("widthPixels");

			// Converts pixels to inches separately per axis, because xdpi and ydpi are read as
			// separate values.
			float xInch = widthPixels / dpixInch;
			float yInch = heightPixels / dpiyInch;
			
			// The diagonal comes from Pythagoras. For example, 1200x1920 px at 240 dpi is 5 x 8
			// in, sqrt(89) ≈ 9.43, so Tablet; 1080x1920 at 440 dpi is about 2.45 x 4.36 in, ≈ 5.0,
			// so Phone.
			float size = Mathf.Sqrt(xInch*xInch + yInch*yInch);

			return size >= 7.9f ? UILayout.Tablet : UILayout.Phone;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return UILayout.Phone;
		}
		else if (Application.platform == RuntimePlatform.WP8Player)
		{
			return UILayout.Phone;
		}
		else 
		{
			// Most likely we're running Editor. Detect default.
			return UILayout.Tablet;
		}
	}

	/// <summary>
	/// Create faction sprite info.
	/// </summary>
	/// <param name="faction">Faction.</param>
	public static string CreateBigFactionIconName(Faction faction)
	{
		// Lowercases the faction text, so a value printing as North gives icon-faction-north.
		return "icon-faction-" + faction.ToString().ToLower();
	}

	public static string CreateBuildingIconName(BuildingOriginalData building)
	{
		// The icon and image names share SpriteName and differ only in the icon- prefix;
		// SpriteName keeps its case.
		return "icon-building-" + building.SpriteName;
	}

	public static string CreateBuildingImageName(BuildingOriginalData building)
	{
		return "building-" + building.SpriteName;
	}

	/// <summary>
	/// Create localized building story.
	/// </summary>
	/// <returns>The building story.</returns>
	/// <param name="building">Building.</param>
	public static string CreateBuildingStoryKey(BuildingOriginalData building)
	{
		// Lowercases the whole key including the suffix, so a LocalKey of Barracks gives
		// barracks_story.
		return (building.LocalKey + "_story").ToLower ();
	}

	/// <summary>
	/// Create building name by local key
	/// </summary>
	/// <returns>The building name key.</returns>
	/// <param name="building">Building.</param>
	public static string CreateBuildingNameKey(BuildingOriginalData building)
	{
		// This overload lowercases LocalKey alone, while the string overload below adds a
		// building_name_ prefix, so the two can produce different keys.
		return building.LocalKey.ToLower ();
	}

	internal static string CreateBuildingShortDescription (BuildingOriginalData building)
	{
		// Unlike the story key, this result is not lowercased, so it keeps LocalKey's case.
		return building.LocalKey + "_short_story";
	}

	public static string CreateBuildingNameKey (string buildingSysname)
	{
		return ("building_name_" + buildingSysname).ToLower ();
	}

	public static string CreateQuestNameKey (Quest quest)
	{
		// Uses SystemName as it is, without lowercasing.
		return "quest_name_" + quest.SystemName;
	}

	internal static string CreateEffectTypeIconName(AbilityData.Source source)
	{
		// Only Electric, Fire and Poison have their own icons; every other source falls through to
		// the physical icon.
		switch (source) 
		{
		case AbilityData.Source.Electric:
			return "icon-effect-lightning";
		case AbilityData.Source.Fire:
			return "icon-effect-fire";
		case AbilityData.Source.Poison:
			return "icon-effect-poison";
		default:
			return "icon-effect-physical";
		}
	}

	public static string CreateAbilityStoryKey(AbilityInfo abilityInfo)
	{
		// The suffix is appended to the localization key without changing its case.
		return abilityInfo.OriginalData.LocalizationKey + "_story";
	}

	/// <summary>
	/// Create story key for unit
	/// </summary>
	internal static string CreateUnitStoryKey(UnitData unit)
	{
		// Same pattern as the ability story key: the unit's localization key plus _story, with
		// case unchanged.
		return unit.UnitOriginalData.LocalizationKey + "_story";
	}

	/// <summary>
	/// Create faction description key
	/// </summary>
	internal static string CreateFactionNameKey(Faction faction)
	{
		// Both parts are already lowercase, so a faction printing as North gives
		// north_faction_name.
		string target = faction.ToString ().ToLower () + "_faction_name";
		return target.ToLower ();
	}

	public static string CreateFactionStoryKey(Faction faction)
	{
		string target = faction.ToString ().ToLower () + "_faction_story";
		return target.ToLower ();
	}

	/// <summary>
	/// Create diplomacy status story
	/// </summary>
	/// <returns>The diplomacy status story.</returns>
	/// <param name="factionRelation">Faction relation.</param>
	internal static string CreateRelationStoryKey (FactionRelation factionRelation)
	{
		// The relation text is lowercased together with the suffix, giving a lowercase
		// <relation>_story key.
		string target = factionRelation.ToString () + "_story";
		return target.ToLower ();
	}

	/// <summary>
	/// Create diplomacy status name
	/// </summary>
	/// <returns>The diplomacy status name.</returns>
	/// <param name="factionRelation">Faction relation.</param>
	internal static string CreateRelationNameKey (FactionRelation factionRelation)
	{
		string target = factionRelation.ToString () + "_name";
		return target.ToLower ();
	}

	/// <summary>
	/// Create key for station
	/// </summary>
	internal static string CreateStationStoryKey (Station station)
	{
		// Built from the SysName of the station's position, with its case kept.
		return station.Position.SysName + "_story";
	}

	/// <summary>
	/// Create faction squad icon name
	/// </summary>
	public static string CreateSquadFactionIconName(Faction faction)
	{
		// Faction squad icons and player squad icons use separate prefixes, so a faction and a
		// squad name with the same text still map to different sprites.
		return "icon-faction-squad-" + faction.ToString().ToLower ();
	}

	public static string CreateSquadNameIconName(SquadName squadName)
	{
		return "icon-player-squad-" + squadName.ToString ().ToLower ();
	}

	/// <summary>
	/// Create experience icon name.
	/// </summary>
	public static string CreateExpIcon()
	{
		return "ui-icon-exp";
	}

	public static string CreateFoodIcon()
	{
		return "ui-icon-resources-mushrooms";
	}

	public static string CreateBulletsIcon()
	{
		return "ui-icon-resources-bullets";
	}

	public static string CreateSquadNameKey(SquadName squadName)
	{
		// The squad name is lowercased between a fixed prefix and suffix, for example
		// squad-<name>-local-key.
		return "squad-" + squadName.ToString().ToLower() + "-local-key";
	}

	public static void SetLocalistaion(GameLocalization.Language language)
	{
		// Reloads strings on the shared Localization instance created in the static constructor.
		Localization.LoadLocalization (language);
	}

	/// <summary>
	/// Returns true only when PlayerPrefs has no rateComplete key, questName matches one of
	/// Constants.RateQuests ignoring case, and the map is active; the first check that fails
	/// returns false.
	/// </summary>
	public static bool RatingNeeded(string questName)
	{
		// Has rated
		if (PlayerPrefs.HasKey ("rateComplete")) {
			return false;	
		}

		// Check if quest is rate quest
		if (Constants.RateQuests.All (x => x.ToLower() != questName.ToLower ())) {
			return false;
		}
		
		// Only while the map is active
		if (!MapCore.IsActive) {
			return false;
		}

		return true;
	}
}
