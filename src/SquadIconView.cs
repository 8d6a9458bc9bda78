/*
 * Binds a squad to its map icon. Initialize picks the sprite from the squad's name or faction,
 * deactivates the icon for squads whose type isn't Squad, and hooks the child tk2dUIItem so clicks
 * reach OnIconClick with the squad. CheckMovement greys the sprite when the squad can't move.
 */
using System;

using UnityEngine;

[Serializable]
public class ViewData
{
    public Faction Faction;
    public tk2dSprite Icon;
}

/// <summary>
/// Clickable squad icon. The static LastSquad is shared by all instances and holds the squad
/// most recently passed to any Initialize.
/// </summary>
public class SquadIconView : MonoBehaviour
{
    [SerializeField]
    public tk2dSprite Sprite;
    [SerializeField]
    private tk2dSprite _gear;

    public System.Action<Squad> OnIconClick;

    public static Squad LastSquad;

    public Squad Squad { get; private set; }

    tk2dUIItem _tk2dUiItem;

    Vector3 _localPos;

    public tk2dUIItem Initialize(Squad squad)
    {
        _localPos = transform.localPosition;
        this.Squad = squad;
        LastSquad = squad;
        _tk2dUiItem = GetComponentInChildren<tk2dUIItem>();
        if (_tk2dUiItem != null)
        {
            _tk2dUiItem.OnClick += OnClick;
        }

        // With a null squad the click hook is still attached, but the sprite and name are left as
        // they were.
        if (Squad == null)
        {
            return _tk2dUiItem;
        }

        if (Squad.SquadType == SquadType.Squad)
        {
	        if (Squad.SquadName != SquadName.None)
	        {
	            Sprite.SetSprite(Squad.SquadName.ToString());
	        }
	        else
	        {
	                // A nameless Science squad keeps whatever sprite the prefab had.
	                if (Squad.Player.Faction != Faction.Science)
	                    Sprite.SetSprite(Squad.Player.Faction.ToString());
	        }
        }
        else
        {
            gameObject.SetActive(false);
        }
        name = Squad.Player.Faction + "_" + Squad.Index;

        return _tk2dUiItem;
    }

    public void Refresh(Squad squad)
    {
        if (squad == Squad)
        {
        }
    }

    public void CheckMovement()
    {
        if (this.Squad != null)
        {
            var color = this.Squad.CanMove ? Color.white : Color.gray;
            Sprite.color = color;
        }
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }

    void OnClick()
    {
        // Clicks are ignored until both a listener and a squad are set.
        if (null != OnIconClick && this.Squad != null)
        {
            OnIconClick(this.Squad);
        }
    }
}
