/*
 * Builds a tab's paper controls from prefabs. CreateLeftPaper clones the T prefab that
 * UIControlsManager finds, places it under the left paper's content anchor and gives it that
 * PaperController. CreateRightPaper does the same on the right for any UIPaperControl type,
 * replacing the previous one. Hide clears the tabs of both papers, then cleans up and destroys
 * both controls.
 */
using UnityEngine;

public abstract class UIJournalTab<T> : UIJournalTab where T : UIPaperControl
{
    protected abstract void OnInitialized();

    protected UIJournalTab(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected T LeftPaperControl { get; private set; }
    protected UIPaperControl RightPaperControl { get; set; }

    public override void Run()
    {
        CreateLeftPaper();
        OnInitialized();
    }

    protected void CreateLeftPaper()
    {
        T sourcePaper = UIControlsManager.SearchForPaper<T>();
        GameObject paperWrapperObject = Object.Instantiate(sourcePaper.gameObject);

        // Assigning transform.parent keeps the world position. The local position and scale are
        // then reset so the clone sits at the anchor's origin at unit scale.
        paperWrapperObject.transform.parent = LeftPaper.ContentAnchor;
        paperWrapperObject.transform.localPosition = Vector3.zero;
        paperWrapperObject.transform.localScale = Vector3.one;

        LeftPaperControl = paperWrapperObject.GetComponent<T>();
        // The paper has to be set before the control's Initialize, because Initialize subscribes
        // to that paper's TabSelected.
        LeftPaperControl.PushPaper(LeftPaper);
    }

    protected X CreateRightPaper<X>() where X : UIPaperControl
    {
        // The current right control is removed first, so repeated calls replace it instead of
        // stacking copies.
        DestroyRightPaper();
        X sourcePaper = UIControlsManager.SearchForPaper<X>();
        GameObject paperWrapperObject = Object.Instantiate(sourcePaper.gameObject);

        paperWrapperObject.transform.parent = RightPaper.ContentAnchor;
        paperWrapperObject.transform.localPosition = Vector3.zero;
        paperWrapperObject.transform.localScale = Vector3.one;

        X paper = paperWrapperObject.GetComponent<X>();

            RightPaperControl = paper;
        RightPaperControl.PushPaper(RightPaper);
        return paper;
    }

	public void DestroyRightPaper()
	{
		if (RightPaperControl != null)
		{
			// Cleanup detaches the control from its paper's TabSelected and destroys its page.
			// Object.Destroy then removes the clone at the end of the frame.
			RightPaperControl.Cleanup();
            Object.Destroy(RightPaperControl.gameObject);
            RightPaperControl = null;
		}
	}

    public override void Hide()
    {
        // The tab strips of both papers are hidden even when a control is already null.
        RightPaper.HideTabs();
        LeftPaper.HideTabs();

        if (LeftPaperControl != null)
        {
			LeftPaperControl.Cleanup();
            Object.Destroy(LeftPaperControl.gameObject);
            LeftPaperControl = null;
        }

        if (RightPaperControl != null)
        {
			RightPaperControl.Cleanup();
            Object.Destroy(RightPaperControl.gameObject);
            RightPaperControl = null;
        }
    }
}
