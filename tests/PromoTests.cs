/*
 * Checks which promotion the game-over screen offers and what each promotion, ad and purchase
 * does, by playing runs to game over and clicking buttons. Ad and platform calls are seen through
 * the lines they add to Engine.Output, and rewards are read from the economy balance and the
 * on-screen texts. Runs are chained by alternating RunToGameOver and the local Restart, and the
 * promo and ad counters carry over between those runs within one test.
 */
using System;
using System.IO;
using System.Linq;
using Heyzap;
using LORVIVIO.Economy;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class PromoTests : GameTest
    {
        /// <summary>
        /// Used in this class in place of the base Restart. It is a tap at the point that restarts
        /// after a game over in the play tests, then a 1.5 second wait.
        /// </summary>
        static void Restart()
        {
            Program.Tap(540, 960);
            Program.Wait(1.5f);
        }

        [Fact]
        public void GameOverPromosFollowTheirOrder()
        {
            StartGame();
            var shown = new string[5];
            for (int run = 0; run < 5; run++)
            {
                RunToGameOver();
                shown[run] = Promo();
                Restart();
            }
            // Five runs in a row offer FreeGift three times, then EarnDiamonds, then nothing, and
            // an interstitial is shown along the way.
            Assert.Equal(new[] { "FreeGift", "FreeGift", "FreeGift", "EarnDiamonds", null }, shown);
            Assert.Contains("Heyzap: Interstitial Show", Engine.Output);

            // Holding 200 diamonds makes the next game over offer UnlockCharacter. After they are
            // taken back, a 20-point run offers PromoShare and a 17-point run offers FreeGift.
            Economy.GiveCurrency(200);
            RunToGameOver();
            Assert.Equal("UnlockCharacter", Promo());
            Restart();
            Economy.GiveCurrency(-200);
            RunToGameOver(20);
            Assert.Equal("PromoShare", Promo());
            Restart();
            RunToGameOver(17);
            Assert.Equal("FreeGift", Promo());
        }

        [Fact]
        public void TheFreeGiftCountsDownThenGivesSeventyFiveDiamonds()
        {
            StartGame();
            RunToGameOver();
            // The gift is not due yet, so the label shows a 02:5x countdown, and clicking plays
            // the error sound without paying.
            Assert.Matches(@"\| 02:5\d$", Texts());
            Program.Click("FreeGift");
            Assert.Contains("gui error", Sounds());
            Assert.Equal(0, Economy.GetCurrencyBalance());
            Restart();

            // A due time one second in the past, written in round-trip format, makes the gift
            // available at the next game over.
            SecurePlayerPrefs.SetString("next_gift_time", DateTime.Now.AddSeconds(-1).ToString("O"));
            RunToGameOver();
            Assert.EndsWith("| FREE!", Texts());
            Assert.True(Find<PromoButton>("FreeGift").blink);
            Program.Click("FreeGift");
            Program.Wait(.5f);
            Assert.Equal(75, Economy.GetCurrencyBalance());
            Assert.Contains("+75 DIAMONDS", Texts());
            double wait = (SoomlaStart.NextGiftTime() - DateTime.Now).TotalMinutes;
            // After collecting, the next gift is due 7.9 to 24 minutes later.
            Assert.InRange(wait, 7.9, 24);

            Program.Wait(3);
            SecurePlayerPrefs.SetString("next_gift_time", DateTime.Now.AddSeconds(-1).ToString("O"));
            FreeGiftButton plain = null;
            // A bare button with only a timer text collects a second gift directly. 3.5 seconds
            // later, the Message text must have hidden itself.
            Engine.Build(() => (plain = new GameObject("Gift").AddComponent<FreeGiftButton>()).text = new GameObject("Timer").AddComponent<UnityEngine.UI.Text>());
            plain.CollectGift();
            Program.Wait(3.5f);
            Assert.False(Find<UnityEngine.UI.Text>("Message").enabled);
        }

        [Fact]
        public void ACompletedRewardedVideoGivesThirtyDiamondsWhileTimeAndSoundStop()
        {
            StartGame();
            // Four restart-and-run cycles reach the game over that offers EarnDiamonds.
            for (int run = 0; run < 4; run++)
            {
                Restart();
                RunToGameOver();
            }
            Program.Click("EarnDiamonds");
            // While the video plays, the time scale and the listener volume are both zero. By 2.5
            // seconds they are back to 1 and 30 diamonds are paid.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(0, AudioListener.volume);
            Program.Wait(2.5f);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(1, AudioListener.volume);
            Assert.Equal(30, Economy.GetCurrencyBalance());
            Assert.Contains("+30 DIAMONDS", Texts());
            for (int run = 0; run < 4; run++)
            {
                Restart();
                RunToGameOver();
            }
            // After four more game overs, EarnDiamonds is offered again.
            Assert.Equal("EarnDiamonds", Promo());
        }

        [Fact]
        public void TheBannerShowsOnceAndTheReadySquareOnTheThirdGameOverUntilLeaving()
        {
            StartGame();
            RunToGameOver();
            // The first game over shows the banner and requests a square ad, and SquareReady then
            // reports the square as loaded.
            Assert.True(HZBannerAd.IsShowing);
            Assert.Contains("Android: com.telbetor.promotion.Unity3d.Unity3dHelper.fetchSquare()", Engine.Output);
            UnityEngine.Object.FindObjectOfType<AdsManager>().SquareReady("");
            Restart();
            RunToGameOver();
            Restart();
            // No square shows on the second game over. The third shows it, and the next Restart
            // removes it.
            Assert.DoesNotContain(Engine.Output, l => l.Contains("showSquare"));
            RunToGameOver();
            Assert.Contains("Android: com.telbetor.promotion.Unity3d.Unity3dHelper.showSquare(0.62, 0.33)", Engine.Output);
            Restart();
            Assert.Contains("Android: com.telbetor.promotion.Unity3d.Unity3dHelper.removeSquare()", Engine.Output);
            // Across three game overs, the banner is requested only once.
            Assert.Equal(1, Engine.Output.Count(l => l.StartsWith("Heyzap: Banner ShowWithOptions")));
        }

        [Fact]
        public void InterstitialPacingCountsEveryCheckAndRestartsFromEachShow()
        {
            StartGame();
            AdsManager ads = UnityEngine.Object.FindObjectOfType<AdsManager>();
            // Every check counts, even a refused one: the first four calls say no, and the fifth
            // and sixth say yes.
            Assert.Equal(new[] { false, false, false, false, true, true }, Enumerable.Range(0, 6).Select(i => ads.CanShowInterstitial()));
            // Showing restarts the count, so the next check is refused again.
            Assert.True(ads.ShowInterstitial());
            Assert.False(ads.CanShowInterstitial());
            // Rewarded video allows the fourth check and refuses the fifth straight after it.
            Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(0, 4).Select(i => ads.CanShowRewardedVideo()));
            Assert.False(ads.CanShowRewardedVideo());
        }

        [Fact]
        public void BuyingNoAdsIsUnpaidUntilAProcessedPurchaseTurnsAdsOff()
        {
            StartGame();
            RunToGameOver();
            Program.Click("Balls");
            Program.Wait(1);
            Program.Click("NoAds");
            // The purchase fails here and ads stay on. Restore logs that it is not supported on
            // Android.
            Assert.Contains(Engine.Output, l => l.StartsWith("OnPurchaseFailed: FAIL. Product: 'com.telbetor.cyletia.noads'"));
            Assert.True(SoomlaStart.ShowAds());
            Program.Click("Restore");
            Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Engine.Output);

            // A processed no-ads purchase turns ads off, hides the banner and removes the NoAds
            // button, which Click reports with its message.
            Purchaser.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(Purchaser.NO_ADS_PRODUCT_ID, ProductType.NonConsumable)));
            Assert.False(SoomlaStart.ShowAds());
            Assert.False(HZBannerAd.IsShowing);
            Assert.Equal("no button NoAds to press", Program.Click("NoAds"));
        }

        [Fact]
        public void ShareSavesTheTopOfTheScreenAndSendsItWithTheText()
        {
            StartGame();
            RunToGameOver(20);
            Program.Click("Share");
            Program.Wait(.1f);
            string png = Path.Combine(Application.persistentDataPath, "screenshot.png");
            byte[] bytes = File.ReadAllBytes(png);
            // Bytes 20 to 23 of a PNG hold the image height in big-endian order, so the saved
            // screenshot must be 1680 pixels tall.
            Assert.Equal(1680, bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23]);
            // The share intent carries the file URI and a text with the score of 20, and then the
            // activity is started.
            Assert.Contains("Android: android.content.Intent.putExtra(android.content.Intent.EXTRA_STREAM, android.net.Uri.parse(file://" + png + "))", Engine.Output);
            Assert.Contains("Android: android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, I scored 20 points! Can you beat me? https://play.google.com/store/apps/details?id=com.telbetor.cyletia)", Engine.Output);
            Assert.Contains(Engine.Output, l => l.StartsWith("Android: com.unity3d.player.UnityPlayer.currentActivity.startActivity("));

            Program.Click("PromoShare");
            // The share promo pays 40 diamonds at once. After 2.5 seconds its reward message shows
            // and its offer text is gone.
            Assert.Equal(40, Economy.GetCurrencyBalance());
            Program.Wait(2.5f);
            Assert.Contains("+40 DIAMONDS", Texts());
            Assert.DoesNotContain("share for diamonds", Texts());
        }

        [Fact]
        public void RateFacebookLeaderboardsAndTheDebugButtons()
        {
            StartGame();
            Program.Click("Rate");
            Program.Click("Facebook");
            Program.Click("Leaderboards");
            Program.Click("AdTest");
            Program.Wait(1);
            // Each click is checked by its logged call: Facebook logs both an app link and a web
            // link.
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.telbetor.cyletia", Engine.Output);
            Assert.Contains("OpenURL: fb://page/100000000000001", Engine.Output);
            Assert.Contains("OpenURL: https://www.facebook.com/100000000000001", Engine.Output);
            Assert.Contains(Engine.Output, l => l.StartsWith("PlayGames: ShowLeaderboardUI YOUR_LEADERBOARD_ID"));
            Assert.Contains("Heyzap: ShowMediationTestSuite", Engine.Output);
            // Clicking LocalizationCode shows the current language code and name.
            Program.Click("LocalizationCode");
            Program.Wait(.5f);
            Assert.Contains("en, English", Texts());
        }
    }
}
