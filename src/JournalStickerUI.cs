/*
 * A sticker tied to one journal tab type. Initialize stores the type and rewinds the front tween.
 * SendToFront and SendBack play that tween forward or in reverse and track the result in Active.
 * RaiseStickerClicked passes the stored type to OnStickerClicked when a handler is attached.
 */
using System;
using UnityEngine;

public class JournalStickerUI : MonoBehaviour
{
    [SerializeField]
    private UISprite _iconSprite;

    [SerializeField]
    private UITweener _frontStrickerTween;

    public JournalTabType SelectedType { get; private set; }
    public bool Active { get; private set; }

    public Action<JournalTabType> OnStickerClicked; 

    public void SendToFront()
    {
       _frontStrickerTween.PlayForward();
       Active = true;
    }

    public void SendBack()
    {
        _frontStrickerTween.PlayReverse();
        Active = false;
    }

    public void Initialize(JournalTabType tabType)
    {
        SelectedType = tabType;
        Active = false;
        // Rewinding puts the tween at its start, the back position, which matches Active being
        // false.
        _frontStrickerTween.ResetToBeginning();
    }

    public void RaiseStickerClicked()
    {
        if (OnStickerClicked != null)
            OnStickerClicked(SelectedType);
    }
}
