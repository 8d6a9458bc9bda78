/*
 * Starts the game with a console and checks the console itself: the main menu loads, wait advances
 * game time, unknown targets and commands answer with an error text, and quit sets Quit.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void Start_LoadsTheMainMenuAndRunsTheConsoleCommands()
        {
            var console = new GameConsole(1);
            Assert.Equal("1-MainMenu", Engine.LoadedScene);
            Assert.NotEqual("", console.Look());

            float before = Time.time;
            Assert.Equal("waited 4s", console.Execute("wait 4"));
            // A wait may overrun by at most the frames one command takes: FramesPerCommand frames
            // of FrameTime each, beyond the 4 seconds asked for.
            Assert.InRange(Time.time - before, 4f, 4f + GameConsole.FramesPerCommand * Engine.FrameTime);
            Assert.StartsWith("no active object", console.Execute("click Nowhere/Button"));
            Assert.StartsWith("unknown command", console.Execute("fly"));
            Assert.False(console.Quit);
            console.Execute("quit");
            Assert.True(console.Quit);
        }
    }
}
