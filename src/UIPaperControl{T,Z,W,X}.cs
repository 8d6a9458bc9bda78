/*
 * A paper control with four context values. Initialize stores them before calling the base
 * Initialize, so OnPageShow, reached from the first tab selection inside that call, already sees
 * them.
 */
using UnityEngine;

public abstract class UIPaperControl<T, Z, W, X> : UIPaperControl
{
    protected T ContextArg1 { get; private set; }
    protected Z ContextArg2 { get; private set; }
    protected W ContextArg3 { get; private set; }
    protected X ContextArg4 { get; private set; }

    public void Initialize(T arg1, Z arg2, W arg3, X arg4)
    {
        ContextArg1 = arg1;
        ContextArg2 = arg2;
        ContextArg3 = arg3;
        ContextArg4 = arg4;
        Initialize();
    }
}
