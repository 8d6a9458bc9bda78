/*
 * Runs the tab strip of one paper. Awake gathers the child UIPaperTabButton components once and
 * orders them by GameObject name. InitializeTabs gives the tab names to the buttons in that order
 * and hides the spare buttons. SelectTab then marks the matching visible button and raises
 * TabSelected. ContentAnchor is where paper content is parented.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gui.UiKit.ButtonUI;
using UnityEngine;

public class PaperController : MonoBehaviour
{
    public event Action<string> TabSelected;

    private List<UIPaperTabButton> _tabButtons = new List<UIPaperTabButton>();

    public Transform ContentAnchor
    {
        // The content container is the first child; a paper with no children throws here.
        get { return transform.GetChild(0); }
    }

    private void Awake()
    {
        _tabButtons = GetComponentsInChildren<UIPaperTabButton>().ToList();
        // Sorting by name makes the hierarchy names, not the discovery order, decide which button
        // gets which tab.
        _tabButtons.Sort((x, y) => CompareString(x.name, y.name));
    }

    private static int CompareString(string x, string y)
    {
        return string.Compare(x, y);
    }

    public void InitializeTabs(List<string> tabs, string selected)
    {
        for (int i = 0; i < _tabButtons.Count; i++)
        {
            // Names beyond the button count are dropped, and buttons beyond the name count are
            // hidden.
            if (i < tabs.Count)
            {
                _tabButtons[i].gameObject.SetActive(true);
                _tabButtons[i].Initialize(this, tabs[i]);
            }
            else
                _tabButtons[i].gameObject.SetActive(false);
        }

        // If the selection is not in the list, the first tab is used. An empty list gives null
        // from FirstOrDefault, and null is still sent through TabSelected.
        if(tabs.Contains(selected))
            SelectTab(selected);
        else
            SelectTab(tabs.FirstOrDefault());
    }

    public void SelectTab(string tab)
    {
        // Only visible buttons are updated, so hidden buttons keep whatever Selected state they
        // had.
        foreach (var tabButton in _tabButtons.Where(x => x.gameObject.activeInHierarchy))
        {
            tabButton.Selected = tabButton.TabName == tab;
        }

        if (TabSelected != null)
            TabSelected(tab);
    }

    public void HideTabs()
    {
        foreach (var tabButton in _tabButtons)
        {
            tabButton.gameObject.SetActive(false);
        }
    }
}
