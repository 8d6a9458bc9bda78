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

public virtual void Initialize(UnitCardsCollection _unit)
	{
	unit = _unit;
	int estbull = CardsManager.SetBulletsForHeal(CardsManager.CheckDeathTime(unit));
	// Money equal to the cost is enough: 50 money against a cost of 50 can heal.
	if(MapCore.Map.GetHumanPlayer().Resources.Money >= estbull)
	{
	canheal = true;
	}
	BulletCount.text=estbull.ToString();
	
	if (canheal == false)
	{
	// Only the sprite is greyed; HealThisUnit checks canheal itself.
	HealBtn.GetComponent<UISprite>().spriteName = "ui-panel-grey";
	}
	
		Debug.Log("InitHealUnit");
		uniticon.spriteName="unit-"+_unit.cardicon;
		// The Contains checks are case-sensitive, and both badges show if the name holds both
		// words.
		if (_unit.cardsys.Contains("gold"))
		{
		Gold.SetActive(true);
		}
		if (_unit.cardsys.Contains("silver"))
		{
		Silver.SetActive(true);
		}
        TimeLeftInt.text = CardsManager.CheckDeathTime(_unit).ToString();
	}



	public void HealThisUnit()
	{
	if (canheal == true)
	{
	CardsManager.HealCurrentCard(unit);
	OnButtonBackPush();
	}
	}
	
	/// <summary>
	/// This is not an override, so it hides the base method. Either way it ends in the base
	/// handler.
	/// </summary>
	public void OnButtonBackPush()
	{
    base.OnButtonBackPush();
	}
}
