/*
 * A paper control with two context values, stored before the base Initialize runs.
 */
using UnityEngine;

public abstract class UIPaperControl<T, Z> : UIPaperControl
{
    protected T ContextArg1 { get; private set; }
    protected Z ContextArg2 { get; private set; }

    public void Initialize(T arg1, Z arg2)
    {
        ContextArg1 = arg1;
        ContextArg2 = arg2;
        Initialize();
    }
}
