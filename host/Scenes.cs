using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The scenes: no scene files exist, so loading a scene creates its root object with the game's
    /// root component, whose own code builds the rest.
    /// </summary>
    public static class Scenes
    {
        public const string MainMenu = "1-MainMenu";

        /// <summary>Scene name to the game's root component.</summary>
        public static readonly Dictionary<string, string> Roots = new Dictionary<string, string>
        {
            { MainMenu, "MenuLoader" },
            { "map", "MapCore" },
            { "battle", "BattleCore.BattleCore" },
        };

        /// <summary>Registers each scene whose root class is in the build; one whose root class is
        /// not in the build loads as a bare root object.</summary>
        public static void Register()
        {
            foreach (var scene in Roots)
            {
                Type root = Type.GetType(scene.Value + ", Game");
                Engine.Scenes[scene.Key] = root ?? typeof(SceneRoot);
            }
        }
    }

    /// <summary>The root of a scene whose game root class is not in the build.</summary>
    public class SceneRoot : MonoBehaviour
    {
    }
}
