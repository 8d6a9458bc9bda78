/*
 * A page variant with four context values. Initialize stores them and then calls OnInitialized
 * with the same values, where the subclass builds its view. The values stay readable through the
 * protected properties afterward.
 */
using UnityEngine;

public abstract class UIPaperPage<T, Z, W, V> : UIPaperPage
{
    protected T ContextArg1 { get; private set; }
    protected Z ContextArg2 { get; private set; }
    protected W ContextArg3 { get; private set; }
    protected V ContextArg4 { get; private set; }

    public void Initialize(T arg1, Z arg2, W arg3, V arg4)
    {
        ContextArg1 = arg1;
        ContextArg2 = arg2;
        ContextArg3 = arg3;
        ContextArg4 = arg4;
        OnInitialized(ContextArg1, ContextArg2, ContextArg3, ContextArg4);
    }

    protected abstract void OnInitialized(T contextArg1, Z contextArg2, W contextArg3, V contextArg4);

}
