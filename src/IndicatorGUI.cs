using System.Linq;
using UnityEngine;

/// <summary>
/// The order the selected squad would get for the selected map point, shown as a button over the
/// point: move, attack, talk (diplomacy with the point's owner, when relations bar the way) or,
/// when a block closes the way, the block's message. A click gives the order.
/// </summary>
public class IndicatorGUI : MonoBehaviour
{
    public enum MapAction
    {
        Move,
        Attack,
        Diplomacy,
        Blockage
    }

    [SerializeField]
    private UIButton _actionButton;
    [SerializeField]
    private UILabel _actionLabel;

    public MapAction Action { get; private set; }
    public MapPoint Target { get; private set; }

    void Awake()
    {
        _actionButton.onClick.Add(new EventDelegate(this, "OnActionClick"));
        _actionButton.gameObject.SetActive(false);
        _actionLabel.gameObject.SetActive(false);
    }

    /// <summary>Works out the order for the selected squad and point, or hides the button.</summary>
    public void Refresh()
    {
        var map = MapCore.Map;
        var squad = map.SelectedSquad;
        var point = map.SelectedMapPoint;
        bool show = squad != null && point != null && squad.CanMove && map.MapControllsIsActive
            && (point != squad.CurrentPoint || map.SquadManager.GetHostileSquads(squad, point).Count > 0);
        _actionButton.gameObject.SetActive(show);
        _actionLabel.gameObject.SetActive(show);
        if (!show)
        {
            Target = null;
            return;
        }
        Target = point;
        Action = ActionFor(squad, point);
        _actionLabel.text = GlobalSettings.Localization.LocalizeString("map-action-" + Action.ToString().ToLower());
    }

    private static MapAction ActionFor(Squad squad, MapPoint point)
    {
        if (squad.GetPathBlockage(point) != null)
        {
            return MapAction.Blockage;
        }
        if (point != squad.CurrentPoint && MapCore.Map.PathFinder.FindWay(squad.CurrentPoint, point, squad).Count == 0)
        {
            return MapAction.Diplomacy;
        }
        return MapCore.Map.BattleManager.ConflictSituation(squad, point) ? MapAction.Attack : MapAction.Move;
    }

    void OnActionClick()
    {
        if (Target != null && MapCore.Map.MapControllsIsActive)
        {
            MapCore.Map.MakeAction(Target, Action);
            Refresh();
        }
    }
}
