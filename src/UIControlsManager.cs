using System;
using System.Collections.Generic;
using System.Linq;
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
            Prefabs[type] = prefab;
        }
        return prefab;
    }
}
