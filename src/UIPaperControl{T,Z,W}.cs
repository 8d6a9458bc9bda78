/*
 * A paper control with three context values, stored before the base Initialize so the first
 * OnPageShow can read them.
 */
using UnityEngine;

public abstract class UIPaperControl<T, Z, W> : UIPaperControl
{
    protected T ContextArg1 { get; private set; }
    protected Z ContextArg2 { get; private set; }
    protected W ContextArg3 { get; private set; }

    public void Initialize(T arg1, Z arg2, W arg3)
    {
        ContextArg1 = arg1;
        ContextArg2 = arg2;
        ContextArg3 = arg3;
        Initialize();
    }
}
