/*
 * A page variant with one context value, stored before OnInitialized is called with it.
 */
using UnityEngine;

public abstract class UIPaperPage<T> : UIPaperPage
{
    protected T ContextArg1 { get; private set; }

    public void Initialize(T arg1)
    {
        ContextArg1 = arg1;
        OnInitialized(ContextArg1);
    }

    protected abstract void OnInitialized(T contextArg1);
}
