/*
 * Gives each test a fresh engine and its own data folder, and offers helpers that drive the game
 * through _console, which each test must set first. The tests share static engine state and a
 * process environment variable, so parallel runs are turned off.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts on a fresh engine, with its data folder in a new temporary place.</summary>
    public abstract class GameTest
    {
        protected GameTest()
        {
            // A new Guid gives a folder no earlier test has used. Reload and Reset run after the
            // variable is set.
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            PlayerPrefs.Reload();
            Engine.Reset();
            // A fixed seed makes random outcomes the same on every run.
            UnityEngine.Random.InitState(1);
            MenuLoader.CampaignIndex = 1;
        }

        protected GameConsole _console;

        protected string Click(string path)
        {
            return _console.Execute("click " + path);
        }

        /// <summary>Each command, then a second's wait.</summary>
        protected void Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                _console.Execute(command);
                _console.Execute("wait 1");
            }
        }

        protected void CloseWindows()
        {
            // Presses Escape until no interface is open or the map is no longer active, with no
            // limit on rounds.
            while (MapCore.IsActive && MapCore.InterfaceManager.InterfaceOpened)
                _console.Execute("key Escape");
        }
    }
}
