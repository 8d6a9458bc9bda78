/*
 * Shows the reward for a gold and a silver card, credits money to the current player and creates
 * the two units. Initialize looks each icon name up in cards_iconNames, takes the entry at the
 * same index in cards_sysname, and passes that name with _GOLD or _SILVER to
 * CardsManager.GenerateNewUnit.
 */
using UnityEngine;

public class CardsAfterAll : BaseInterface {

	public UISprite GoldSprite;
public UISprite SilverSprite1;
public UISprite SilverSprite2;
public UILabel MoneyLabel;

     private string goldSys;
	 private string silverSys;
	 private string card3sys;
	private string goldSuffix="_GOLD";
	private string silverSuffix="_SILVER";

	/// <summary>
	/// Parallel to cards_iconNames: entries at the same index belong together, so both arrays must
	/// keep the same order and length; icon "knife" at index 14 maps to "scout".
	/// </summary>
	string[] cards_sysname = {"cave_wolf",
"mutas",
"bug",
"librarian",
"rat",
"battle_mage",
"science_man",
"catcher",
"sniper",
"chemistry",
"tesla",
"maro",
"dog",
"flamethrower",
"scout",
"engineer",
"machinegunner",
"militia",
"medic",
"preacher",
"flora",
"fighter",
"spy"};

string[] cards_iconNames= {"wolf",
"mutant",
"cockroach",
"librarian",
"rat",
"syringe",
"botanist",
"beastmaster",
"sniper",
"poison",
"shocker",
"moro",
"dog",
"flamethrower",
"knife",
"engineer",
"machinegunner",
"shotgunner",
"fog",
"mage",
"plant",
"fighter",
"spy"};



	/// <summary>
	/// goldIcon and silverIcon name the icons of the gold and the silver card. money is added to
	/// the current player.
	/// </summary>
	public virtual void Initialize(string goldIcon, string silverIcon, float money)
	{ 
	Debug.Log("InitcardsAfterAll");
	MoneyLabel.text=money.ToString();
	Player player = MapCore.Map.CurrentPlayer;
	player.Resources.Money=player.Resources.Money+money;
	GoldSprite.spriteName="unit-"+goldIcon;
	SilverSprite1.spriteName="unit-"+silverIcon;



	// If an icon name matches no entry, its sys field keeps its previous value, which is null
	// before any match.
	for(int i = 0; i < cards_iconNames.Length; i++) 
	{
	if (goldIcon==cards_iconNames[i])
	{
	goldSys=cards_sysname[i];
	}
	if (silverIcon==cards_iconNames[i])
	{
	silverSys=cards_sysname[i];
	}
	
	}
CardsManager.GenerateNewUnit(goldSys+goldSuffix,goldIcon);
CardsManager.GenerateNewUnit(silverSys+silverSuffix,silverIcon);
	}

	public override void OnButtonBackPush()
	{
    MapCore.Map.MapGui.OnBigWindowClose();
    base.OnButtonBackPush();
	}
	
	public void GoToKazarm()
	{
		// Removes every object tagged Cards and clears the open interface list before opening the
		// bunker, so no card panel stays on screen.
		GameObject[] cardspanels = GameObject.FindGameObjectsWithTag("Cards");
		for(int i = 0; i < cardspanels.Length; i++) NGUITools.Destroy(cardspanels[i]);
		MapCore.InterfaceManager.OpenInterfaces.Clear();
		MapCore.Map.MapGui.OpenBunker();
	}
	public void OnBunkerButtonClick()
	{
		MapCore.Map.MapGui.OpenBunker();
	}
}
