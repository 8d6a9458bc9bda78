/*
 * The abstract journal window. Awake finds its two PaperController objects and its tab buttons,
 * and orders the buttons by name. InitializeTabs gives JournalTab values to those buttons and
 * selects one of them. Selecting a tab hides the UIJournalTab currently shown and asks the
 * subclass, through CreateTab, for the new one. UIJournal<T> stores one context value before the
 * tabs are set up.
 */
using System.Collections.Generic;
using System.Linq;
using Gui.UiKit.ButtonUI;
using UnityEngine;

public abstract class UIJournal : BaseInterface
{
    private PaperController _left;
    private PaperController _right;

    protected abstract UIJournalTab CreateTab(JournalTab tab);
    protected abstract void OnJournalExit();

    protected PaperController Left { get; private set; }
    protected PaperController Right { get; private set; }

    protected List<UIJournalTabButton> TabButtons { get; private set; }
    protected UIJournalTab SelectedTab { get; private set; }

    private void Awake()
    {
        var papers = GetComponentsInChildren<PaperController>();
        
        // The first PaperController found in GetComponentsInChildren order becomes the right paper
        // and the second becomes the left. Fewer than two throws.
        Right = papers[0];
        Left = papers[1];

        TabButtons = GetComponentsInChildren<UIJournalTabButton>().ToList();
        // Name order fixes which button receives which tab in InitializeTabs.
        TabButtons.Sort((x, y) => string.Compare(x.name, y.name));
    }

    protected void InitializeTabs(List<JournalTab> tabs, JournalTab selected)
    {
        for (int i = 0; i < TabButtons.Count; i++)
        {
            if (i < tabs.Count)
            {
                TabButtons[i].gameObject.SetActive(true);
                TabButtons[i].Initialize(this, tabs[i]);
            }
            else
                TabButtons[i].gameObject.SetActive(false);
        }

        // An unknown selection falls back to the first tab. With an empty list, null is passed and
        // no button matches.
        if (tabs.Contains(selected))
            SelectTab(selected);
        else
            SelectTab(tabs.FirstOrDefault());
    }

    public void SelectTab(JournalTab tab)
    {
        foreach (var tabButton in TabButtons.Where(x => x.gameObject.activeInHierarchy))
        {
            // The old tab is hidden, which destroys its paper controls, before CreateTab builds
            // the new one. Selecting the tab already shown rebuilds it. If no visible button
            // matches, nothing is hidden or created.
            if (tabButton.TabType == tab)
            {
                tabButton.Selected = true;

                if (SelectedTab != null)
                {
                    SelectedTab.Hide();
                    SelectedTab = null;
                }

                SelectedTab = CreateTab(tab);
            }
            else
                tabButton.Selected = false;
        }
    }

    public void CloseJournal()
    {
        OnJournalExit();
    }
}

public abstract class UIJournal<T> : UIJournal
{
    protected T ContextArg1;

    public void Initialize(T contextArg1, List<JournalTab> tabs, JournalTab selected)
    {
        // The context is stored before InitializeTabs runs. InitializeTabs selects a tab at once,
        // so CreateTab already sees ContextArg1.
        ContextArg1 = contextArg1;
        InitializeTabs(tabs, selected);
    }
}
