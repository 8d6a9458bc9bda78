/*
 * Extension helpers for lists, sequences, transform hierarchies, coroutines and NGUI buttons, used
 * as `this` methods on the types they extend. The coroutine helpers wrap a routine so a caller can
 * read a result or a completion flag afterwards: `StartCoroutine<T>` hands back a `Coroutine<T>`
 * whose value is filled in as the routine runs, and `ResponseCoroutine` hands back a `Response`
 * whose `IsDone` turns true once the routine ends. The transform searches walk the hierarchy
 * depth-first and compare names trimmed and lower-cased.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// In-place Fisher–Yates shuffle: walks n down from the end and swaps each slot with an index k
    /// drawn from `RuntimeVariables.RandomInteger(0, n + 1)`; lists of zero or one element are left
    /// untouched.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        var n = list.Count;
        while (n > 1)
        {
            n--;
            var k = RuntimeVariables.RandomInteger(0, n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// The returned object is live: its `Value` is filled in only while Unity runs the wrapped
    /// routine, so read it after yielding on `Routine`.
    /// </summary>
    public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour target, IEnumerator coroutine)
    {
        Coroutine<T> coroutineObj = new Coroutine<T>();
        coroutineObj.Routine = target.StartCoroutine(coroutineObj.InternalRoutine(coroutine));
        return coroutineObj;
    }

    public static List<Transform> SearchAll(this Transform target, string name)
    {
        var results = new List<Transform>();
        SearchAll(target, name, results);
        return results;
    }

    /// <summary>
    /// Pre-order recursion that appends the target itself before its children, so results keep
    /// hierarchy order.
    /// </summary>
    private static void SearchAll(Transform target, string name, List<Transform> results)
    {
        if (target.name.Trim().ToLower().Equals(name.Trim().ToLower()))
        {
            results.Add(target);
        }

        for (int i = 0; i < target.childCount; i++)
        {
            SearchAll(target.GetChild(i), name, results);
        }
    }

    /// <summary>
    /// Returns the first match in pre-order, including the target itself, or null when nothing in
    /// the subtree matches.
    /// </summary>
    public static Transform Search(this Transform target, string name)
    {
        if (target.name.Trim().ToLower().Equals(name.Trim().ToLower()))
        {
            return target;
        }

        for (int i = 0; i < target.childCount; i++)
        {
            Transform result = Search(target.GetChild(i), name);
            if (result != null)
            {
                return result;
            }
        }

        return null;
    }

    public static T Extract<T>(this IEnumerable<T> target, int index) where T : class
    {
        if (target == null)
        {
            return default(T);
        }

        T[] arrayTarget = target as T[] ?? target.ToArray();

        // An index past the end gives the last element; an empty sequence gives null. For example,
        // with 3 items and index 5 the third item is returned.
        return arrayTarget.Count() > index ? arrayTarget.ElementAt(index) : arrayTarget.LastOrDefault();
    }

    public static T TakeNext<T>(this IEnumerable<T> target, ref int count)
    {
        if (target == null)
        {
            return default(T);
        }

        T[] arrayTarget = target as T[] ?? target.ToArray();

        // Clamping makes a cursor that stops at the end. With 3 items and count 5, count becomes
        // 2, the third item is returned and count becomes 3, so every later call returns the third
        // item again.
        count = Mathf.Clamp(count, 0, arrayTarget.Count() - 1);

        T ret = arrayTarget.ElementAt(count);

        count = count + 1;

        return ret;
    }

    private static IEnumerator ResponseIEnumerator(MonoBehaviour target, IEnumerator coroutine, Response response)
    {
        // `IsDone` is set only after the inner routine has fully finished.
        yield return target.StartCoroutine(coroutine);
        response.IsDone = true;
    }

    public static Response ResponseCoroutine(this MonoBehaviour target, IEnumerator coroutine)
    {
        var response = new Response();
        target.StartCoroutine(ResponseIEnumerator(target, coroutine, response));
        return response;
    }

    /// <summary>
    /// The boxed index is unboxed straight to int before the positional lookup.
    /// </summary>
    public static T EnumIndex<T>(this IEnumerable<T> source, object index)
    {
        return source.ElementAt((int)index);
    }

    public static void SetUIButtonSprite(this UIButton button, string spriteName)
    {
        button.hoverSprite = spriteName;
        button.normalSprite = spriteName;
        button.pressedSprite = spriteName;
        button.disabledSprite = spriteName;
    }
}
