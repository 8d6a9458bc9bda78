using System;
using System.IO;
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
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            PlayerPrefs.Reload();
            Engine.Reset();
            UnityEngine.Random.InitState(1);
            MenuLoader.CampaignIndex = 1;
        }
    }
}
