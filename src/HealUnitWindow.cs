/*
 * Offers to heal a dead unit card for a cost derived from its death time. Initialize computes the
 * cost, allows healing when the human player's money covers it, greys the heal button otherwise,
 * and shows the card icon, its gold or silver badge and the time left. HealThisUnit heals through
 * CardsManager only when allowed and then closes the window.
 */
using UnityEngine;
using System;
public class HealUnitWindow : BaseInterface
{
	public GameObject Gold;
	public GameObject Silver;
	
	
	public UISprite uniticon;
public GameObject HealBtn;
public UILabel TimeLeftInt;
public UILabel BulletCount;
private bool canheal = false;

UnitCardsCollection unit;

public virtual void Initialize(UnitCardsCollection card)
	{
	unit = card;
	int healCost = CardsManager.SetBulletsForHeal(CardsManager.CheckDeathTime(unit));
	// Money equal to the cost is enough: 50 money against a cost of 50 can heal.
	if(MapCore.Map.GetHumanPlayer().Resources.Money >= healCost)
	{
	canheal = true;
	}
	BulletCount.text=healCost.ToString();
	
	if (canheal == false)
	{
	HealBtn.GetComponent<UISprite>().spriteName = "ui-panel-grey";
	}
	
		Debug.Log("InitHealUnit");
		uniticon.spriteName="unit-"+card.cardicon;
		if (card.cardsys.Contains("gold"))
		{
		Gold.SetActive(true);
		}
		if (card.cardsys.Contains("silver"))
		{
		Silver.SetActive(true);
		}
        TimeLeftInt.text = CardsManager.CheckDeathTime(card).ToString();
	}



	public void HealThisUnit()
	{
	if (canheal == true)
	{
	CardsManager.HealCurrentCard(unit);
	OnButtonBackPush();
	}
	}
	
	public void OnButtonBackPush()
	{
    base.OnButtonBackPush();
	}
}
