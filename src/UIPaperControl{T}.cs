/*
 * A paper control with one context value, stored before the base Initialize.
 */
using UnityEngine;

public abstract class UIPaperControl<T> : UIPaperControl
{
    protected T ContextArg1 { get; private set; }

    public void Initialize(T arg1)
    {
        ContextArg1 = arg1;
        Initialize();
    }
}
