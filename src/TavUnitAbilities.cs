using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The abilities tab of the unit window: a toggle for each ability the unit shows (its own ones
/// first, then those given to it), and the card of the one toggled on, the first at the start.
/// </summary>
public class TavUnitAbilities : MonoBehaviour
{
    private const int ToggleGroup = 31;

    [SerializeField]
    private UIGrid _grid;

    [SerializeField]
    private UIAbilityView _abilityView;

    private readonly List<TabAbilityToggle> _toggles = new List<TabAbilityToggle>();

    public void Initialize(UnitData unit)
    {
        foreach (var toggle in _toggles)
        {
            Destroy(toggle.gameObject);
        }
        _toggles.Clear();

        var abilities = unit.Abilities
            .Where(x => x.OriginalData.IsVisible || x.OriginalData.Behaviour == AbilityBehavior.Summon)
            .OrderBy(x => !x.Raw)
            .ToList();
        foreach (var ability in abilities)
        {
            var item = new GameObject(ability.OriginalData.SystemName);
            item.transform.SetParent(_grid.transform, false);
            var toggle = item.AddComponent<TabAbilityToggle>();
            var uiToggle = item.GetComponent<UIToggle>();
            uiToggle.group = ToggleGroup;
            uiToggle.onChange.Add(new EventDelegate(toggle, "ToggleChanged"));
            toggle.Initialize(new UIAbilityInfo(ability, 0));
            toggle.OnSelected += OnAbilitySelected;
            _toggles.Add(toggle);
        }
        _grid.Reposition();

        _abilityView.gameObject.SetActive(_toggles.Count > 0);
        if (_toggles.Count > 0)
        {
            _toggles[0].GetComponent<UIToggle>().value = true;
        }
    }

    private void OnAbilitySelected(TabAbilityToggle toggle)
    {
        _abilityView.PushContext(toggle.Ability.Ability);
    }
}
