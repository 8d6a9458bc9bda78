using System;
using UnityEngine;

/// <summary>
/// One row of the faction list: the faction's icon, its name and its relation to the human
/// player (as its diplomacy page shows it). A tap reports the row's player.
/// </summary>
public class UIFactionItem : MonoBehaviour
{
    [SerializeField]
    private UISprite _icon;

    [SerializeField]
    private UILabel _name;

    [SerializeField]
    private UILabel _relation;

    public event Action<Player> FactionClick;

    public Player Context { get; private set; }

    public void PushContext(Player player)
    {
        Context = player;
        _icon.spriteName = GlobalSettings.CreateBigFactionIconName(player.Faction);
        _name.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateFactionNameKey(player.Faction));

        var relation = player.GetRelation(MapCore.Map.HumanPlayer.Faction);
        _relation.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateRelationNameKey(relation));
        _relation.color = MapCore.MapColorPalette.GetRelationColor(relation);
    }

    /// <summary>Drops the listeners and the player, before the row is destroyed.</summary>
    public void Clear()
    {
        FactionClick = null;
        Context = null;
    }

    private void OnClick()
    {
        if (FactionClick != null)
        {
            FactionClick(Context);
        }
    }
}
