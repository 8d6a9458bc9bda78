/*
 * A tab variant with one context value. Initialize stores it and calls Run. Run builds the left
 * paper and then calls the one-argument OnInitialized instead of the empty parameterless hook.
 */
using UnityEngine;

public abstract class UIJournalTab<T, Z> : UIJournalTab<T> where T : UIPaperControl
{
    protected abstract void OnInitialized(Z arg1);

    protected UIJournalTab(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected Z ContextArg1 { get; private set; }

    protected override void OnInitialized()
    {
    }

    public override void Run()
    {
        CreateLeftPaper();
        OnInitialized(ContextArg1);
    }

    public void Initialize(Z arg1)
    {
        ContextArg1 = arg1;
        Run();
    }
}
