/*
 * A page variant with three context values. Initialize stores them and then hands them to
 * OnInitialized, which the subclass implements.
 */
using UnityEngine;

public abstract class UIPaperPage<T, Z, W> : UIPaperPage
{
    protected T ContextArg1 { get; private set; }
    protected Z ContextArg2 { get; private set; }
    protected W ContextArg3 { get; private set; }

    public void Initialize(T arg1, Z arg2, W arg3)
    {
        ContextArg1 = arg1;
        ContextArg2 = arg2;
        ContextArg3 = arg3;
        OnInitialized(ContextArg1, ContextArg2, ContextArg3);
    }

    protected abstract void OnInitialized(T contextArg1, Z contextArg2, W contextArg3);
}
