/*
 * A tab variant with two context values. Initialize stores them and calls Run. Run builds the left
 * paper and then calls the two-argument OnInitialized, while the base's parameterless hook does
 * nothing.
 */
using UnityEngine;

public abstract class UIJournalTab<T, Z, W> : UIJournalTab<T> where T : UIPaperControl
{
    protected abstract void OnInitialized(Z arg1, W arg2);

    protected UIJournalTab(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected Z ContextArg1 { get; private set; }
    protected W ContextArg2 { get; private set; }

    protected override void OnInitialized()
    {
    }

    public override void Run()
    {
        CreateLeftPaper();
        OnInitialized(ContextArg1, ContextArg2);
    }

    public void Initialize(Z arg1, W arg2)
    {
        ContextArg1 = arg1;
        ContextArg2 = arg2;
        Run();
    }
}
