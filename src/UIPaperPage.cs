/*
 * The base for a page shown on a paper. UIPaperControl calls its Cleanup before destroying it.
 */
using UnityEngine;

public abstract class UIPaperPage : MonoBehaviour
{
    public abstract void Cleanup();
}
