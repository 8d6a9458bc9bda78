/// <summary>
/// Abstract tab content tied to the journal's left and right papers. Run builds it, Hide tears it
/// down, and AcceptAdditionalArguments ignores its string unless overridden.
/// </summary>
public abstract class UIJournalTab
{
    protected UIJournalTab(PaperController left, PaperController right)
    {
        LeftPaper = left;
        RightPaper = right;
    }

    public abstract void Hide();

    public abstract void Run();

    protected PaperController LeftPaper { get; private set; }
    protected PaperController RightPaper { get; private set; }

    public virtual void AcceptAdditionalArguments(string args)
    { 
    }
}
