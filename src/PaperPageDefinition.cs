/*
 * A serializable pair of a title and a UIPaperPage reference, set in the inspector and exposed
 * read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class PaperPageDefinition
{
    [SerializeField]
    private string _title;

    [SerializeField]
    private UIPaperPage _page;

    public string Title { get { return _title; } }
    public UIPaperPage Page { get { return _page; } }
}
