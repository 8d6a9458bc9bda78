/*
 * The base for the content of one paper. PushPaper sets the PaperController. Initialize subscribes
 * to that paper's TabSelected and fills its tabs with the keys of Pages. Each tab selection
 * destroys the current page and instantiates the page mapped in Pages under the paper's content
 * anchor, then passes it to OnPageShow. Cleanup destroys the page, hides the tabs, unsubscribes
 * and lets the subclass drop its own events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIPaperControl : MonoBehaviour
{
    protected PaperController Paper { get; private set; }
    public UIPaperPage CurrentPage { get; private set; }

    public void PushPaper(PaperController paper)
    {
        Paper = paper;
    }

    protected void Initialize()
    {
        // The subscription has to come before InitializeTabs. InitializeTabs selects a tab at
        // once, and that selection creates the first page.
        Paper.TabSelected += OnTabSelected;

        List<string> pages = new List<string>();
        // Tab order follows the enumeration order of Pages.
        foreach (var page in Pages)
        {
            pages.Add(page.Key);
        }

        // An empty Pages throws here, because pages[0] has no element.
        Paper.InitializeTabs(pages, pages[0]);
    }

    protected void OnTabSelected(string page)
    {
        // The old page is cleaned up and destroyed before the new one replaces CurrentPage.
        DestroyCurrentPage();
        CreatePage(page);
        OnPageShow(CurrentPage, page);
    }

    private void DestroyCurrentPage()
    {
        if (CurrentPage != null)
        {
            CurrentPage.Cleanup();
            Destroy(CurrentPage.gameObject);
            CurrentPage = null;
        }
    }

    private void CreatePage(string page)
    {
        // A page name that is not a key of Pages throws KeyNotFoundException.
        var pageDefinition = Pages[page];

        var sourceObject = UIControlsManager.SearchForPaper(pageDefinition);
        GameObject wrapperObject = UnityEngine.Object.Instantiate(sourceObject.gameObject);
        UIPaperPage uiPage = wrapperObject.GetComponent<UIPaperPage>();

        // The parent is set first, then the local position and scale are reset so the page sits at
        // the anchor's origin.
        uiPage.transform.parent = Paper.ContentAnchor;
        uiPage.transform.localPosition = Vector3.zero;
        uiPage.transform.localScale = Vector3.one;

        CurrentPage = uiPage;
    }

    public void Cleanup()
    {
        if (CurrentPage != null)
        {
            CurrentPage.Cleanup();
            Destroy(CurrentPage.gameObject);
            CurrentPage = null;
        }

        Paper.HideTabs();
        // Removing a handler that is not attached does nothing, so a second Cleanup does not fail
        // at this step.
        Paper.TabSelected -= OnTabSelected;

        CleanupEvents();
    }

    protected abstract void OnPageShow(UIPaperPage page, string pageTitle);
    protected abstract void CleanupEvents();
    protected abstract Dictionary<string, Type> Pages { get; }
}
