using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A squad's formation in a window: the squad's name, and its units' portraits on the squad's
/// echelons (Constants.EchelonCount / 2 rows of Constants.EchelonSize places, the front row first),
/// with the experience the squad gained. In an editable formation the player moves units: a tap on
/// a unit picks it, a tap on another place puts it there (the unit there takes its place);
/// PushChangesToSquad writes the new echelons to the squad.
/// </summary>
public class SquadFormationGUI : MonoBehaviour
{
    private const float PlaceWidth = 100f;
    private const float RowHeight = 100f;

    [SerializeField]
    private UILabel _squadName;

    [SerializeField]
    private UILabel _experience;

    private readonly List<Place> _places = new List<Place>();
    private bool _editable;
    private Place _picked;

    public Squad Squad { get; private set; }

    /// <summary>One place of the formation: its row (the squad echelon), its tap area and its portrait.</summary>
    private class Place
    {
        public int Row;
        public ControlledUIObject Area;
        public UnitAvatar Avatar;
        public UnitData Unit;
    }

    /// <summary>Shows the squad's units on their echelons; editable lets the player move them.</summary>
    public void Initialize(Squad squad, bool editable)
    {
        BuildPlaces();
        foreach (var place in _places)
        {
            SetUnit(place, null);
        }
        Squad = squad;
        _editable = editable;
        _picked = null;
        _squadName.text = GlobalSettings.Localization[squad.GetLocalizedName()];
        _experience.text = string.Empty;
        foreach (var unit in squad.Units)
        {
            PutOnEchelon(unit);
        }
    }

    /// <summary>Writes the echelons of an edited formation to its squad's units.</summary>
    public void PushChangesToSquad()
    {
        if (Squad == null || !_editable)
        {
            return;
        }
        foreach (var place in _places.Where(x => x.Unit != null && Squad.Units.Contains(x.Unit)))
        {
            place.Unit.XmlData.Echelon = place.Row;
        }
    }

    /// <summary>
    /// Adds what the battle left: the fallen units (no longer in the squad) with their skulls,
    /// and the level-up mark on the units that rose a level.
    /// </summary>
    public void ForcePushAdditionalData(List<UnitData> casualties, List<UnitData> leveledUnits)
    {
        foreach (var unit in casualties)
        {
            var place = PutOnEchelon(unit);
            if (place != null)
            {
                place.Avatar.ForceShowScull();
            }
        }
        foreach (var place in _places.Where(x => x.Unit != null && leveledUnits.Contains(x.Unit)))
        {
            place.Avatar.ForceShowLevelUp();
        }
    }

    public void ShowExpIncrease(int experience)
    {
        _experience.text = "+" + experience;
    }

    /// <summary>The squad lost: every portrait shows its skull.</summary>
    public void ShowDeadEffect()
    {
        foreach (var place in _places.Where(x => x.Unit != null))
        {
            place.Avatar.ForceShowScull();
        }
    }

    private void BuildPlaces()
    {
        if (_places.Count > 0)
        {
            return;
        }
        for (int row = 0; row < Constants.EchelonCount / 2; row++)
        {
            var rowObject = new GameObject("Echelon" + row);
            rowObject.transform.SetParent(transform, false);
            rowObject.transform.localPosition = Vector3.down * RowHeight * row;
            for (int i = 0; i < Constants.EchelonSize; i++)
            {
                var placeObject = new GameObject("Place" + i);
                placeObject.transform.SetParent(rowObject.transform, false);
                placeObject.transform.localPosition = Vector3.right * PlaceWidth * i;
                var avatarObject = new GameObject("Avatar");
                avatarObject.transform.SetParent(placeObject.transform, false);
                var place = new Place
                {
                    Row = row,
                    Area = placeObject.AddComponent<ControlledUIObject>(),
                    Avatar = avatarObject.AddComponent<UnitAvatar>()
                };
                ResourceLoader.SetPrefabValue(place.Avatar, "_showLvl", true);
                place.Area.Click += x => OnPlaceClick(place);
                _places.Add(place);
            }
        }
    }

    /// <summary>The unit takes a free place on its echelon, or on the nearest echelon with one.</summary>
    private Place PutOnEchelon(UnitData unit)
    {
        var place = _places.Where(x => x.Unit == null)
            .OrderBy(x => Mathf.Abs(x.Row - unit.XmlData.Echelon))
            .FirstOrDefault();
        if (place != null)
        {
            SetUnit(place, unit);
        }
        return place;
    }

    private void SetUnit(Place place, UnitData unit)
    {
        place.Unit = unit;
        place.Avatar.Clear();
        place.Avatar.gameObject.SetActive(unit != null);
        if (unit != null)
        {
            place.Avatar.Initialize(unit);
            place.Avatar.Click += x => OnPlaceClick(place);
        }
    }

    private void OnPlaceClick(Place place)
    {
        if (!_editable)
        {
            return;
        }
        if (_picked == null)
        {
            _picked = place.Unit != null ? place : null;
            return;
        }
        var unit = _picked.Unit;
        SetUnit(_picked, place.Unit);
        SetUnit(place, unit);
        _picked = null;
    }
}
