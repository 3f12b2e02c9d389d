/*
 * Drives the ball-selection scene with simulated clicks, drags and waits, then checks four things:
 * where the selector settled, the sprite on the Circle button, the joined text labels and the
 * sounds played, along with the economy's balances. Most facts reach the Balls scene through
 * OpenBallSelect, and each check follows a Program.Wait after the action it tests. EconomyRules
 * calls the economy directly, with no scene at all.
 */
using System.Linq;
using LORVIVIO.Economy;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BallSelectTests : GameTest
    {
        /// <summary>
        /// The ball ID of the tile the ShopSelector treats as active, which is the ball the last
        /// drag snapped to.
        /// </summary>
        static string Selected()
        {
            return Object.FindObjectOfType<ShopSelector>().activeTileShop.ballID;
        }

        /// <summary>
        /// The name of the Circle sprite tells which action the button offers for the selected
        /// ball: play, lock or facebook in these tests.
        /// </summary>
        static string Circle()
        {
            return Find<UnityEngine.UI.Image>("Circle").sprite.name;
        }

        static void OpenBallSelect()
        {
            StartGame();
            Program.Click("Balls");
            Program.Wait(1.5f);
        }

        [Fact]
        public void DraggingSnapsToTheBallUnderTheSelectorWithItsButtonAndColours()
        {
            OpenBallSelect();
            Assert.Equal("Balls", SceneManager.GetActiveScene().name);
            Assert.Equal("ball1", Selected());
            Assert.Equal("play", Circle());
            // Read as 1 of 50 balls unlocked and a balance of 0. The unlock test below shows the
            // same labels as 2/50 | 50 after one unlock leaves 50.
            Assert.Equal("1/50 | 0", Texts());

            // This drag lands two balls on, at ball3, with the camera at x 4. Since ball3 isn't
            // owned, it shows the 200 price, the lock sprite, a child scale of 2, the not-owned
            // tile colour and full grayscale.
            Program.Drag(700, 500);
            Program.Wait(1);
            Assert.Equal("ball3", Selected());
            Assert.Equal(4, Camera.main.transform.position.x, 2);
            Assert.Contains("ball switch", Sounds());
            Assert.Equal("lock", Circle());
            Assert.Equal("200  | 1/50 | 0", Texts());
            TileShop shop = Object.FindObjectOfType<ShopSelector>().activeTileShop;
            Assert.Equal(2, shop.transform.GetChild(0).localScale.x, 1);
            Assert.Equal(shop.notOwnedColor, shop.tile.GetComponent<Renderer>().material.GetColor("_MainColor"));
            Assert.Equal(1, shop.sphere.GetComponent<Renderer>().material.GetFloat("_Grayscale"));
        }

        [Fact]
        public void TheCircleOnAnOwnedBallEquipsItForTheMainScene()
        {
            Economy.GiveItem("ball3", 1);
            OpenBallSelect();
            Program.Drag(700, 500);
            Program.Wait(1);
            Assert.Equal("play", Circle());
            Program.Click("Circle");
            Program.Wait(1);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.True(Economy.IsItemEquipped("ball3"));
            Assert.False(Economy.IsItemEquipped("ball1"));
            // Resources.Load names the blank material it makes after its path, so this name shows
            // the sphere was given the equipped ball's material.
            Assert.Equal("Balls/ball3", SphereController.Instance.GetComponent<Renderer>().material.name);
        }

        [Fact]
        public void ARandomUnlockCostsTwoHundredAndFailsWithFewer()
        {
            OpenBallSelect();
            Program.Drag(700, 500);
            Program.Wait(1);
            // With a balance of 0, the 200 unlock fails and the count stays 1. After 250 is given,
            // the same click leaves 250 - 200 = 50 and adds one owned ball, the one now selected.
            Program.Click("Circle");
            Program.Wait(1.5f);
            Assert.Contains("gui error", Sounds());
            Assert.Equal(1, Economy.UnlockedBallsCount());

            Economy.GiveCurrency(250);
            Program.Click("Circle");
            Program.Wait(1.5f);
            Assert.Equal(50, Economy.GetCurrencyBalance());
            Assert.Equal(2, Economy.UnlockedBallsCount());
            Assert.Equal(1, Economy.GetItemBalance(Selected()));
            Assert.Contains("unlock ball", Sounds());
            Assert.Equal("2/50 | 50", Texts());
        }

        [Fact]
        public void TheGameOverUnlockButtonOpensTheBallSelectWhichUnlocksAtOnce()
        {
            StartGame();
            // This is exactly the 200 the unlock costs, so reaching the Balls scene from game over
            // spends all of it and unlocks a second ball.
            Economy.GiveCurrency(200);
            RunToGameOver();
            Program.Click("UnlockCharacter");
            Program.Wait(2.5f);
            Assert.Equal("Balls", SceneManager.GetActiveScene().name);
            Assert.Equal(0, Economy.GetCurrencyBalance());
            Assert.Equal(2, Economy.UnlockedBallsCount());
            Assert.False(SoomlaStart.randomUnlock);
        }

        [Fact]
        public void FollowOnBall2OpensThePageAndGivesIt()
        {
            OpenBallSelect();
            Program.Drag(600, 500);
            Program.Wait(1);
            Assert.Equal("ball2", Selected());
            Assert.Equal("facebook", Circle());
            Assert.Equal("follow us | 1/50 | 0", Texts());
            Program.Click("Circle");
            Program.Wait(1.5f);
            // Both the app link and the web page are opened, and each shows up as an OpenURL line
            // in Engine.Output.
            Assert.Contains("OpenURL: fb://page/100000000000000", Engine.Output);
            Assert.Contains("OpenURL: https://www.facebook.com/100000000000000", Engine.Output);
            Assert.True(Economy.GetItemBalance("ball2") > 0);
            Assert.Equal("play", Circle());
        }

        [Fact]
        public void BackByButtonOrKeyReturnsToTheMainScene()
        {
            OpenBallSelect();
            Program.Click("Back");
            Program.Wait(1);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Program.Click("Balls");
            Program.Wait(1.5f);
            // The second return uses the back command instead of the button. Engine.Quitting
            // staying false shows it never reached Application.Quit.
            Program.Run("back");
            Program.Wait(1);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.False(Engine.Quitting);
        }

        [Fact]
        public void EconomyRules()
        {
            Assert.Equal(200, Economy.GetRandomUnlockPrice());
            Assert.Equal(25, Economy.GetItemCost("ball2"));
            // A ball outside the catalogue costs int.MaxValue and cannot be bought.
            Assert.Equal(int.MaxValue, Economy.GetItemCost("ball51"));
            Assert.False(Economy.CanBuy("ball51"));

            // With 30 to spend, ball3 stays unbought and ball2 costs 25, leaving 5. A random
            // unlock asked for ball9 then returns ball1 and gives nothing.
            Economy.GiveCurrency(30);
            Economy.Buy("ball3");
            Assert.Equal(0, Economy.GetItemBalance("ball3"));
            Economy.Buy("ball2");
            Assert.Equal(1, Economy.GetItemBalance("ball2"));
            Assert.Equal(5, Economy.GetCurrencyBalance());
            Assert.Equal("ball1", Economy.RandomUnlock("ball9"));
            Assert.Equal(0, Economy.GetItemBalance("ball9"));

            // Only one ball is equipped at a time, and an unknown ID such as ball99 leaves the
            // equipped one in place.
            Economy.EquipItem("ball2");
            Economy.EquipItem("ball7");
            Assert.Equal("ball7", Economy.GetEquippedItemID());
            Assert.False(Economy.IsItemEquipped("ball2"));
            SoomlaStart.EquipSkin("ball99");
            Assert.Equal("ball7", Economy.GetEquippedItemID());

            // Once every unlockable ball is owned, a random unlock is refused even with 500 to
            // spend.
            foreach (Item ball in Economy.UNLOCKABLE_BALLs)
                Economy.GiveItem(ball.itemID, 1);
            Economy.GiveCurrency(500);
            Assert.False(Economy.CanRandomUnlock());
        }
    }
}
