/*
 * A window hosting one PaperController. Selecting a tab finds the first PageSuggestion whose tab
 * name matches, ignoring case. Its prefab is placed under the content anchor after the previous
 * page is cleaned up and destroyed. The back button and the back push both close the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Serializable so the suggestion list can be filled in the inspector, pairing a tab name with a
/// page prefab.
/// </summary>
[Serializable]
public class PageSuggestion
{
	public string ConnectedTabName;

	public UIPaperPage PagePrefab;
}

public class UISinglePaperWindow : BaseInterface
{
	[SerializeField]
	private PaperController _paperController;

	[SerializeField]
	private ControlledUIObject _backButton;

	[SerializeField]
	protected List<PageSuggestion> _PageSuggestions;

	private UIPaperPage _currentPage;

	public virtual void Initialize(List<String> tabs)
	{
		_paperController.TabSelected += PaperControllerOnTabSelected;
		// The first tab is selected initially; an empty list passes null.
		_paperController.InitializeTabs(tabs, tabs.FirstOrDefault());
		_backButton.Click += BackButtonOnClick;
	}

	private void PaperControllerOnTabSelected(string tab)
	{
		foreach (var suggestion in _PageSuggestions)
		{
			// A tab with no matching suggestion leaves the current page in place.
			if (String.Equals(tab, suggestion.ConnectedTabName, StringComparison.InvariantCultureIgnoreCase))
			{
				OnPageInitialize(suggestion.PagePrefab);
				break;
			}
		}
	}

	protected virtual UIPaperPage OnPageInitialize(UIPaperPage pagePrefab)
	{
		if (_currentPage != null)
		{
			_currentPage.Cleanup();
			Destroy(_currentPage.gameObject);
		}

		var page = NGUITools.AddChild(_paperController.ContentAnchor.gameObject, pagePrefab.gameObject);
		page.transform.localPosition = Vector3.zero;

		// GetComponentInChildren also checks the root object, so the page component may sit on the
		// prefab root or on a child.
		_currentPage = page.GetComponentInChildren<UIPaperPage>();

		return _currentPage;
	}

	private void BackButtonOnClick(GameObject go)
	{
		CloseWindow();
	}

	public void CloseWindow()
	{
		_backButton.Clear();
		StartCoroutine(Close());
	}

	public override void OnButtonBackPush()
	{
		CloseWindow();
	}
}
