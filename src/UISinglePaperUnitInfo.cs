/*
 * Shows one unit's pages. The unit is stored before the base Initialize runs, so every page
 * created by a tab selection can read it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UISinglePaperUnitInfo : UISinglePaperWindow
{
	private UnitData _unit;

	public void Initialize(List<String> tabs, UnitData unit)
	{
		_unit = unit;
		Initialize(tabs);
	}

	protected override UIPaperPage OnPageInitialize(UIPaperPage pagePrefab)
	{
		UIPaperPage page = base.OnPageInitialize(pagePrefab);

		// Unit info pages get a read-only context with an empty error list, ability pages get only
		// the unit, and any other page is left as created.
		var pageInfo = page as UIPageUnitInfo;
		if (pageInfo != null)
		{
			pageInfo.Initialize(new UnitContext {Action = UnitAction.ReadOnly, Errors = new List<string>(), Unit = _unit});
		}
		else
		{
			var pageAbility = page as UIPageUnitAbilities;
			if (pageAbility != null)
			{
				pageAbility.Initialize(_unit);
			}
		}

		return page;
	}
}
