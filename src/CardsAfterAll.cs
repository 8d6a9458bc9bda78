using UnityEngine;

public class CardsAfterAll : BaseInterface {

	public UISprite GoldSprite;
public UISprite SilverSprite1;
public UISprite SilverSprite2;
public UILabel MoneyLabel;

     private string card1sys;
	 private string card2sys;
	 private string card3sys;
	private string goldpref="_GOLD";
	private string silverpref="_SILVER";

	/// <summary>
	/// This array pairs by index with cards_iconNames, so both must keep the same length and order.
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
	/// card1 is the gold card's icon name and card2 the silver one's. card3 is money added to the
	/// current player.
	/// </summary>
	public virtual void Initialize(string card1, string card2, float card3)
	{ 
	Debug.Log("InitcardsAfterAll");
	MoneyLabel.text=card3.ToString();
	Player player = MapCore.Map.CurrentPlayer;
	player.Resources.Money=player.Resources.Money+card3;
	GoldSprite.spriteName="unit-"+card1;
	SilverSprite1.spriteName="unit-"+card2;



	// If an icon name matches no entry, its sys field keeps its previous value, which is null the
	// first time.
	for(int iix = 0; iix < cards_iconNames.Length; iix++) 
	{
	if (card1==cards_iconNames[iix])
	{
	card1sys=cards_sysname[iix];
	}
	if (card2==cards_iconNames[iix])
	{
	card2sys=cards_sysname[iix];
	}
	
	}
// Unit names are sys name plus suffix, for example "cave_wolf" + "_GOLD".
CardsManager.GenerateNewUnit(card1sys+goldpref,card1);
CardsManager.GenerateNewUnit(card2sys+silverpref,card2);
	}

	public override void OnButtonBackPush()
	{
    MapCore.Map.MapGui.OnBigWindowClose();
    base.OnButtonBackPush();
	}
	
	public void GoToKazarm()
	{
		// Card panels are destroyed and the open-interface list is cleared before the bunker
		// opens.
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
