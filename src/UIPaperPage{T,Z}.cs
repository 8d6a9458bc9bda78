/*
 * A page variant with two context values. Initialize stores them, then calls OnInitialized with
 * them.
 */
using UnityEngine;

public abstract class UIPaperPage<T, Z> : UIPaperPage
{
    protected T ContextArg1 { get; private set; }
    protected Z ContextArg2 { get; private set; }

    public void Initialize(T arg1, Z arg2)
    {
        ContextArg1 = arg1;
        ContextArg2 = arg2;
        OnInitialized(ContextArg1, ContextArg2);
    }

    protected abstract void OnInitialized(T contextArg1, Z contextArg2);
}
