/*
 * Sets up a store entry for one product. It shows a label with the price from GetPremiumPrice and
 * a description. Bullet descriptions come from localization keys, while food descriptions are
 * fixed literal strings.
 */
using UnityEngine;

public class UIPurchaseItem : MonoBehaviour 
{
    #region inspector

    [SerializeField]
	private UISprite _icon;

    [SerializeField]
    private UILabel _description;

    [SerializeField]
    private UILabel _buttonLabel;

	[SerializeField]
	private Metro2033Product _product;

    #endregion

	public UIPurchaseItem()
	{

	}

	private void Awake()
	{
		if (Constants.IsPremium)
		{

		}

	}

	/// <summary>
	/// Each product line has the same three tiers: small costs 50, big costs 100 and huge costs
	/// 150. Any other value returns 0.
	/// </summary>
	private int GetPremiumPrice(Metro2033Product product)
	{
		switch (product)
		{
			case Metro2033Product.BulletsSmall: return 50;
			case Metro2033Product.BulletsBig: return 100;
			case Metro2033Product.BulletsHuge: return 150;

			case Metro2033Product.FoodSmall: return 50;
			case Metro2033Product.FoodBig: return 100;
			case Metro2033Product.FoodHuge: return 150;
				
		}
		return 0;
	}


	public void Start()
	{
		// The price is placed inside fixed, unlocalized text.
		_buttonLabel.text = "Купить за " + GetPremiumPrice(_product) + " монет";


		// A product with no matching case leaves the description unchanged.
		switch(_product)
		{
			case Metro2033Product.BulletsSmall:
				_description.text = GlobalSettings.Localization["ui-buy-bullets-small"];				
			break;
			case Metro2033Product.BulletsBig: _description.text = GlobalSettings.Localization["ui-buy-bullets-big"]; break;
			case Metro2033Product.BulletsHuge: _description.text = GlobalSettings.Localization["ui-buy-bullets-huge"]; break;

			case Metro2033Product.FoodSmall: _description.text = "Партия из 1000 еды"; break;
			case Metro2033Product.FoodBig: _description.text = "Партия из 5000 еды"; break;
			case Metro2033Product.FoodHuge: _description.text = "Партия из 10000 еды"; break;

		}

	}


}

/// <summary>
/// The products of the store: batches of bullets and of food, small, big and huge.
/// </summary>
public enum Metro2033Product
{
	BulletsSmall,
	BulletsBig,
	BulletsHuge,
	FoodSmall,
	FoodBig,
	FoodHuge
}
