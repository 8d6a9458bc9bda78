/*
 * One squad row: squad icon, an avatar per unit, the current station name and a selector joined to
 * the page's group. Avatars past the squad's unit count are hidden, so a 3-unit squad in a
 * 6-avatar row shows avatars 0 to 2.
 */
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Map;

using UnityEngine;

public class UIEmpireSingleSquadItem : MonoBehaviour
{
    [SerializeField]
    private List<UnitAvatar> _units;

    [SerializeField]
    private SquadIcon _squadIcon;
    [SerializeField]
    private UILabel _stationName;

    public UISelector UiSelector;

    public Squad Squad { get; private set; }

    public void SetSquad(Squad squad, SelectionGroup selectionGroup)
    {
        Squad = squad;

        _squadIcon.Initialize(squad);

        for (int i = 0; i < _units.Count; i++)
        {
            if (i < squad.Units.Count)
            {
                // The active state is changed only when it differs from the wanted one.
                if (!_units[i].gameObject.activeSelf)
                {
                    _units[i].gameObject.SetActive(true);
                }
                _units[i].Initialize(squad.Units[i], true);
            }
            else if (_units[i].gameObject.activeSelf)
            {
                _units[i].gameObject.SetActive(false);
            }
        }

        // Reset to unselected before joining the group so a reused row starts unselected.
        UiSelector.Selected = false;
        UiSelector.PushSelectionGroup(selectionGroup);
        UiSelector.Enabled = true;

        _stationName.text = GlobalSettings.Localization.LocalizeStationName(squad.CurrentStation.Position.SysName);
    }
}
