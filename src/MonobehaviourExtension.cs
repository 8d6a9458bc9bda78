/*
 * Lets a Unity coroutine produce a result. `InternalRoutine` steps the wrapped enumerator by hand,
 * forwards each yielded object to Unity and stops as soon as the routine yields an object of
 * exactly type T, keeping it as the result. An exception thrown inside the routine ends the run
 * and is rethrown when `Value` is read.
 */
using System;
using System.Collections;

using UnityEngine;

public class Coroutine<T>
{
    private T _returnVal;
    private Exception _exception;

    /// <summary>
    /// Gives default(T) if the routine finished without yielding a T, and rethrows any exception
    /// captured during the run.
    /// </summary>
    public T Value
    {
        get
        {
            if (null != _exception)
            {
                throw _exception;
            }

            return _returnVal;
        }
    }

    public UnityEngine.Coroutine Routine { get; set; }
    public IEnumerator InternalRoutine(IEnumerator coroutine)
    {
        while (true)
        {
            try
            {
                if (!coroutine.MoveNext())
                {
                    break;
                }
            }
            catch (Exception e)
            {
                _exception = e;
                break;
            }

            object yielded = coroutine.Current;
            if (yielded is CustomYieldOperator)
            {
                CustomYieldOperator customYield = yielded as CustomYieldOperator;
                // Re-yields the same operator every frame until it reports Ready, holding the
                // wrapped routine in place.
                while (!customYield.Ready)
                {
                    yield return coroutine.Current;
                }
            }

            // Only an exact type match counts: a value of a subclass of T is passed on to Unity,
            // not taken as the result.
            if (null != yielded && yielded.GetType() == typeof(T))
            {
                _returnVal = (T)yielded;
                yield break;
            }

            yield return coroutine.Current;
        }
    }
}

public abstract class CustomYieldOperator
{
    public abstract bool Ready { get; }
}
