/*
 * Checks the in-app store window and the rating prompt of a campaign game through console clicks.
 * Purchases are recorded in InAppStore.Requests and add resources only while
 * AnswerPaidForTests(true) is in force. Rating choices are recorded in UniRate.Instance.Calls.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The store and the rating prompt, which reach their stand-ins.</summary>
    public class StoreTests : GameTest
    {
        [Fact]
        public void Store_AnUnpaidPurchaseAddsNothingAndAPaidOneItsBatch()
        {
            var console = new GameConsole(1);
            console.Execute("click MenuLoader/_campaignButton");
            console.Execute("wait 1");
            Player human = MapCore.Map.HumanPlayer;
            float money = human.Resources.Money, food = human.Resources.Food;
            MapCore.InterfaceManager.ShowInterface<BookStoreWindows>(true);
            // look lists FoodBig as clickable, which shows the store window is up.
            Assert.Contains("BookStoreWindows/FoodBig [click]", console.Look());

            console.Execute("click MapCore/Interfaces/BookStoreWindows/BulletsSmall");
            Assert.Equal("BulletsSmall", InAppStore.Requests[InAppStore.Requests.Count - 1]);
            Assert.Equal(money, human.Resources.Money);

            // Set back to unpaid in finally, so a failing click does not leave later purchases
            // paid.
            InAppStore.AnswerPaidForTests(true);
            try
            {
                console.Execute("click MapCore/Interfaces/BookStoreWindows/BulletsSmall");
                console.Execute("click MapCore/Interfaces/BookStoreWindows/FoodSmall");
            }
            finally
            {
                InAppStore.AnswerPaidForTests(false);
            }
            Assert.Equal(money + 1000, human.Resources.Money);
            // Each paid batch adds 1000, but food is capped at the storage capacity: with 800 food
            // and a capacity of 1500, the result is 1500.
            Assert.Equal(System.Math.Min(food + 1000, human.StorageCapacity), human.Resources.Food);
        }

        [Fact]
        public void Rating_NeverStopsThePromptAndRateOpensTheStorePage()
        {
            var console = new GameConsole(1);
            console.Execute("click MenuLoader/_campaignButton");
            console.Execute("wait 1");
            // The supplies succeed, then the hidden rate quest, whose prompt is the game's window.
            MapCore.Map.GetPoint("market").GetStation().ConstructBuilding(GameCore.DataBase.Buildings["storage"], false, true);
            // Presses Escape and waits until the prompt appears, for at most 20 rounds of 0.2
            // seconds.
            for (int i = 0; i < 20 && MapCore.InterfaceManager.GetInterface<RateWindowNGUI>() == null; i++)
            {
                console.Execute("key Escape");
                console.Execute("wait 0.2");
            }
            console.Execute("click MapCore/Interfaces/RateWindowNGUI/Never");
            // Never turns off the q_rate rating request and closes the window.
            Assert.False(GlobalSettings.RatingNeeded("q_rate"));
            Assert.Null(MapCore.InterfaceManager.GetInterface<RateWindowNGUI>());

            MapCore.InterfaceManager.ShowInterface<RateWindowNGUI>(false);
            console.Execute("click MapCore/Interfaces/RateWindowNGUI/Rate");
            Assert.Equal("OpenRatePage", UniRate.Instance.Calls[UniRate.Instance.Calls.Count - 1]);
        }
    }
}
