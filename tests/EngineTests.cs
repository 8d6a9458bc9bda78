/*
 * Checks engine behaviour that the game depends on by building small scenes by hand and advancing
 * simulated time with Engine.Step. Each test makes its own objects and drives them directly or
 * through a GameConsole. It then asserts on component state, on the console's Look output and on
 * Engine.Errors.
 */
using System.Collections;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The engine's semantics that the game's own code relies on, seen through that code.</summary>
    public class EngineTests : GameTest
    {
        /// <summary>
        /// Builds a selector on a new object, adds it to the given group and enables it, so
        /// selectors that share one group can be checked for exclusive selection.
        /// </summary>
        private static UISelector Selector(string name, SelectionGroup group)
        {
            var selector = new GameObject(name).AddComponent<UISelector>();
            selector.PushSelectionGroup(group);
            selector.Enabled = true;
            return selector;
        }

        [Fact]
        public void Click_RunsTheButtonsDelegateOnTheGamesSelector()
        {
            var console = new GameConsole(1);
            var group = new SelectionGroup();
            UISelector first = Selector("First", group), second = Selector("Second", group);
            var button = new GameObject("Button").AddComponent<UIButton>();
            // The delegate names its method as a string, so the click must resolve Select on the
            // second selector; because both selectors share a group, the first is expected to lose
            // its selection.
            button.onClick.Add(new EventDelegate(second, "Select"));
            first.Select();

            Assert.Equal("clicked Button", console.Execute("click Button"));
            Assert.True(second.Selected);
            Assert.False(first.Selected);
            Assert.Contains("Button [click]", console.Look());

            // With the button disabled, the console reports it instead of clicking, and the
            // cleared selection stays cleared, which shows the delegate did not run.
            button.isEnabled = false;
            second.Selected = false;
            Assert.StartsWith("disabled", console.Execute("click Button"));
            Assert.False(second.Selected);
        }

        [Fact]
        public void Instantiate_CopyUsesItsOwnWiredTween()
        {
            var original = Selector("Selector", new SelectionGroup());
            // The original is stepped before it is copied. Only the copy is then selected and
            // stepped, so a tween shared with the original would move both factors.
            Engine.Step(40);
            UISelector copy = Object.Instantiate(original);
            copy.Selected = true;
            Engine.Step(40);

            Assert.Equal(1f, copy.GetComponentInChildren<UITweener>().tweenFactor);
            Assert.Equal(0f, original.GetComponentInChildren<UITweener>().tweenFactor);
            Assert.NotSame(original.GetComponentInChildren<UITweener>(), copy.GetComponentInChildren<UITweener>());
        }

        [Fact]
        public void Destroy_WithDelayRemovesTheTimedParticlesAtTheEndOfThatFrame()
        {
            var particles = new GameObject("Particles").AddComponent<ParticlesDestroyTimed>();
            // The particles still exist after 15 steps and are gone after 2 more, both by Unity's
            // null comparison and by a lookup of their name.
            Engine.Step(15);
            Assert.True(particles != null);
            Engine.Step(2);
            Assert.True(particles == null);
            Assert.Null(GameObject.Find("Particles"));
        }

        private class Runner : MonoBehaviour
        {
        }

        private static IEnumerator ShowThenWait(SlidingWindow window)
        {
            yield return window.ShowCoroutine();
            yield return new WaitForSeconds(4);
            yield return 42;
        }

        [Fact]
        public void Coroutines_WaitForNestedRoutinesAndSimulatedSeconds()
        {
            var window = new GameObject("Window").AddComponent<SlidingWindow>();
            var result = new Coroutine<int>();
            window.StartCoroutine(result.InternalRoutine(ShowThenWait(window)));

            // The window's show routine finishes within one step, 119 more steps leave the
            // four-second wait unfinished, and 3 more complete it and deliver 42.
            Engine.Step(1);
            Assert.True(window.ActionCompleted);
            Engine.Step(119);
            Assert.Equal(0, result.Value);
            Engine.Step(3);
            Assert.Equal(42, result.Value);
            Assert.Empty(Engine.Errors);
        }
    }
}
