/*
 * A tab variant with three context values. Initialize stores them and calls Run. Run builds the
 * left paper and then passes the values to the three-argument OnInitialized. The base's
 * parameterless OnInitialized is overridden to do nothing.
 */
using UnityEngine;

public abstract class UIJournalTab<T, Z, W, V> : UIJournalTab<T> where T : UIPaperControl
{
    protected abstract void OnInitialized(Z arg1, W arg2, V arg3);

    protected UIJournalTab(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected Z ContextArg1 { get; private set; }
    protected W ContextArg2 { get; private set; }
    protected V ContextArg3 { get; private set; }

    protected override void OnInitialized()
    {
    }

    public override void Run()
    {
        CreateLeftPaper();
        OnInitialized(ContextArg1, ContextArg2, ContextArg3);
    }

    public void Initialize(Z arg1, W arg2, V arg3)
    {
        ContextArg1 = arg1;
        ContextArg2 = arg2;
        ContextArg3 = arg3;
        Run();
    }
}
