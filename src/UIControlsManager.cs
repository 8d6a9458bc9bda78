using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.GUIHelpers;
using UnityEngine;

/// <summary>
/// Finds the prefabs of the journal's papers and pages by their component type: each is the
/// prefab "UI/Journal/&lt;type name&gt;" in Resources, loaded once and then copied by its user.
/// </summary>
public static class UIControlsManager
{
    private const string PrefabFolder = "UI/Journal/";

    private static readonly Dictionary<Type, MonoBehaviour> Prefabs = new Dictionary<Type, MonoBehaviour>();

    public static T SearchForPaper<T>() where T : MonoBehaviour
    {
        return (T)SearchForPaper(typeof(T));
    }

    /// <summary>The prefab's component of that type; a prefab destroyed with its scene is loaded again.</summary>
    public static MonoBehaviour SearchForPaper(Type type)
    {
        MonoBehaviour prefab;
        if (!Prefabs.TryGetValue(type, out prefab) || prefab == null)
        {
            prefab = (MonoBehaviour)Resources.Load(PrefabFolder + type.Name, type);
            // The diplomacy page's buttons pay for a relation step and declare war.
            var factionInfo = prefab as UIPageFactionInfo;
            if (factionInfo != null)
            {
                var buttons = factionInfo.GetComponentsInChildren<UIButton>(true);
                buttons.First(x => x.name == "_giveMoneyButton").onClick.Add(new EventDelegate(factionInfo, "OnButtonMoneyPush"));
                buttons.First(x => x.name == "_warButton").onClick.Add(new EventDelegate(factionInfo, "OnWarButtonPush"));
            }
            BuildStationPage(prefab);
            Prefabs[type] = prefab;
        }
        return prefab;
    }

    /// <summary>
    /// What the journals' page prefabs hold beyond their serialized fields: their buttons wired to
    /// their handlers, tappable ability slots and list rows, selectors on the squad icons, and as
    /// many squad icons and unit avatars as the pages lay out.
    /// </summary>
    private static void BuildStationPage(MonoBehaviour prefab)
    {
        if (prefab is UIPageStationBuildings)
        {
            AddClick(prefab, "_nextButton", "ShowNextPage");
            AddClick(prefab, "_prevButton", "ShowPrevPage");
        }
        else if (prefab is UIPageBuildingInfo)
        {
            AddClick(prefab, "_buildButton", "OnBuildClick");
        }
        else if (prefab is UIPageConstructedBuildingInfo)
        {
            AddClick(prefab, "_confirmButton", "ConfirmConstuctAction");
            AddClick(prefab, "_stopButton", "ConfurmStopAction");
        }
        else if (prefab is UIPageStationUnits)
        {
            // An icon for the garrison and each squad name, and a full squad's avatars.
            AddClick(prefab, "_nextButton", "NextPage");
            AddClick(prefab, "_prevButton", "PrevPage");
            foreach (var icon in FillList<SquadIcon>(prefab, "_squadIcons", Constants.MaxAssaultSquadPerPlayer + 1))
            {
                icon.gameObject.AddComponent<UISelector>();
            }
            FillList<UnitAvatar>(prefab, "_unitsInSelectedSquad", Constants.MaxSquadCapacity);
        }
        else if (prefab is UIPageStationSquads)
        {
            // A row for the garrison and each squad name, with a full squad's avatars.
            int rows = Constants.MaxAssaultSquadPerPlayer + 1;
            FillList<SquadIcon>(prefab, "_squadIcons", rows);
            FillList<UILabel>(prefab, "_squadNames", rows);
            FillList<UnitAvatar>(prefab, "_units", rows * Constants.MaxSquadCapacity);
        }
        else if (prefab is UIPageStationList || prefab is UIEmpirePageSquads || prefab is UIPageQuestsList)
        {
            // The empire's lists page through, and a tap on a station's or squad's row selects it.
            AddClick(prefab, "_nextButton", "ShowNextPage");
            AddClick(prefab, "_prevButton", "ShowPrevPage");
            var rows = prefab.GetComponentsInChildren<StationListItem>(true).Select(x => x.UiSelector)
                .Concat(prefab.GetComponentsInChildren<UIEmpireSingleSquadItem>(true).Select(x => x.UiSelector));
            foreach (var selector in rows)
            {
                selector.transform.parent.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(selector, "Select"));
            }
        }
        else if (prefab is UIPageUnitInfo)
        {
            AddClick(prefab, "_actionButton", "ActionButtonClick");
        }
        else if (prefab is UIPageFactionList)
        {
            // Its rows are copies of the item prefab, each added to allitems.
            FillList<UIFactionItem>(prefab, "allitems", 0);
            WindowManager.KeepAsPrefab(prefab.GetComponentInChildren<UIFactionItem>(true));
        }
        else if (prefab is UIPageUnitAbilities)
        {
            // Five rows for an ability's added effects; the view shows as many as the ability has.
            FillList<UIAbilityAdditionalEffect>(prefab.GetComponentInChildren<UIAbilityView>(true), "_additionalEffects", 5);
            // The debug slots are shown only while testing abilities.
            foreach (var item in prefab.GetComponentsInChildren<UIAbilityItem>(true))
            {
                item.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(item.GetComponent<UISelector>(), "Select"));
                item.gameObject.SetActive(!item.name.StartsWith("_debugAbilities"));
            }
        }
    }

    /// <summary>The page's button of that field name calls the handler.</summary>
    private static void AddClick(MonoBehaviour page, string button, string handler)
    {
        page.GetComponentsInChildren<UIButton>(true).First(x => x.name == button).onClick.Add(new EventDelegate(page, handler));
    }

    /// <summary>
    /// The page's list of that field name holds count items: copies of its first item (a new child
    /// carrying T while it is empty) are added, and the items beyond count are destroyed.
    /// </summary>
    public static List<T> FillList<T>(MonoBehaviour page, string field, int count) where T : Component
    {
        var list = (List<T>)page.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(page);
        for (; list.Count > count; list.RemoveAt(count))
        {
            UnityEngine.Object.DestroyImmediate(list[count].gameObject);
        }
        while (list.Count < count)
        {
            var copy = list.Count == 0 ? new GameObject(field, typeof(T)) : UnityEngine.Object.Instantiate(list[0].gameObject);
            copy.name = field + list.Count;
            copy.transform.SetParent(list.Count == 0 ? page.transform : list[0].transform.parent, false);
            list.Add(copy.GetComponent<T>());
        }
        return list;
    }
}
