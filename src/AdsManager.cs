/*
 * Runs all ads for the game: on Awake it keeps this object across scene loads, starts the ad SDK,
 * prefetches a rewarded and an interstitial ad and subscribes to game over, which shows the bottom
 * banner and fetches a promo square. Interstitials and rewarded videos are rate-limited by call
 * counters that callers step through CanShowInterstitial and CanShowRewardedVideo. The promo
 * square cycles through static flags: a fetch clears shouldFetch, SquareReady sets squareReady, a
 * show moves it to squareLive and a hide allows the next fetch. Display listeners route ad states
 * to callbacks that silence audio while an ad is on screen.
 */
using UnityEngine;
using Heyzap;

public class AdsManager : MonoBehaviour {
    public static int telbetorSquareCounter;

    private static int telbetorSquareInterval = 3;
    private static int interstitialCounter;
    private static int interstitialInvertal = 5;
    private static int rewardedCounter;
    private static int rewardedInterval = 4;
    public static bool squareReady, squareLive, shouldFetch;
    /// <summary>
    /// Set once a banner is shown; nothing in this class clears it, so each instance shows the
    /// banner at most once.
    /// </summary>
    private bool bannerOn;

    void Awake ()
    {
        // Keeps the SDK session and the game-over subscription alive across scene loads.
        DontDestroyOnLoad (gameObject);
        HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HZIncentivizedAd.Fetch ();
        HZInterstitialAd.Fetch ();
        // Starting true lets the first game over fetch a square.
        shouldFetch = true;

        GameController.OnGameOver += GameController_OnGameOver;
    }

    void OnDestroy ()
    {
        // Pairs with the subscription in Awake so the static event keeps no handler on a destroyed
        // object.
        GameController.OnGameOver -= GameController_OnGameOver;
    }

    private void GameController_OnGameOver ()
    {
        ShowBottomBanner ();
        FetchTelbetorSquare ();
    }

    public void InterstitialClosed (string msg)
    {
        // The message argument is ignored; closing an interstitial only restarts music.
        AudioManager.instance.PlayMusic ();
    }

    public void SquareReady (string msg)
    {
        squareReady = true;
    }

    public void ShowTelbetorSquare ()
    {
        if (!SoomlaStart.ShowAds ())
            return;
        // The square shows only once telbetorSquareCounter reaches 3, and only if a fetched one is
        // waiting. The counter is raised outside this class.
        if (telbetorSquareCounter < telbetorSquareInterval)
            return;
        if (squareReady)
        {
            TelbetorPromo.ShowTelbetorSquare (.62f, .33f);
            // Moving from ready to live lets HideTelbetorSquare remove it, and the counter reset
            // means three more increments before the next square.
            squareReady = false;
            squareLive = true;
            telbetorSquareCounter = 0;
        }
    }

    public void HideTelbetorSquare ()
    {
        if (squareLive)
        {
            TelbetorPromo.RemoveTelbetorSquare ();
            squareLive = false;
            // A new fetch is allowed only after the live square is removed, so at most one square
            // is pending at a time.
            shouldFetch = true;
        }
    }

    public void FetchTelbetorSquare ()
    {
        if (shouldFetch)
        {
            // Cleared before fetching so repeated game overs do not refetch until
            // HideTelbetorSquare runs.
            shouldFetch = false;
            TelbetorPromo.FetchTelbetorSquare ();
        }
    }

    public bool ShowInterstitial ()
    {
        // Reset even when ads are off, so the rate limit restarts from every call.
        interstitialCounter = 0;
        if (!SoomlaStart.ShowAds ())
            return false;
        HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag) {

            // The SDK tag is dropped and a fixed tag is passed instead; the listener is replaced
            // on each show.
            InterstitialAdCallbacks (adState, "interstial");

        };
        HZInterstitialAd.SetDisplayListener (listener);
        HZInterstitialAd.Show ();
        // Fetches right after showing so the next interstitial is loading in advance.
        HZInterstitialAd.Fetch ();
        return true;
    }

    public bool CanShowInterstitial ()
    {
        // Counts every call, even ones that return false. With ads on and one available, calls one
        // to four return false and the fifth true, and later calls stay true until
        // ShowInterstitial resets the counter.
        interstitialCounter++;
        if (!SoomlaStart.ShowAds ())
            return false;
        if (!HZInterstitialAd.IsAvailable ())
            return false;
        if (interstitialCounter >= interstitialInvertal)
            return true;
        return false;
    }

    public void ShowBottomBanner ()
    {
        if (!SoomlaStart.ShowAds ())
            return;
        if (!bannerOn)
        {
            HZBannerShowOptions bshow = new HZBannerShowOptions {
                Position = "bottom"
            };

            HZBannerAd.ShowWithOptions (bshow);
            bannerOn = true;
        }
    }

    public void HideBottomBanner ()
    {
        HZBannerAd.Hide ();
    }

    public void ShowRewardedVideo ()
    {
        if (HZIncentivizedAd.IsAvailable ())
        {
            HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {

                RewardedAdCallbacks (adState, "Production_Ad");
            };
            HZIncentivizedAd.SetDisplayListener (listener);
            HZIncentivizedAd.Show ();
        }
        else
        {
            // With no ad ready this only starts a fetch and shows nothing, with no feedback to the
            // caller.
            HZIncentivizedAd.Fetch ();
        }
    }

    public bool CanShowRewardedVideo ()
    {
        rewardedCounter++;
        // The counter is reset only on success, so once it reaches 4 every call returns true as
        // soon as an ad is available.
        if (rewardedCounter >= rewardedInterval)
        {
            if (HZIncentivizedAd.IsAvailable ())
            {
                rewardedCounter = 0;
                return true;
            }
        }
        return false;
    }

    private void RewardedAdCallbacks (string adState, string adTag)
    {
        // A completed view grants 30 diamonds and resets both counters, so neither ad type is
        // offered again right away.
        if (adState.Equals ("incentivized_result_complete"))
        {
            int amount = 30;
            SoomlaStart.AddDiamonds (amount);
            StartCoroutine (FindObjectOfType<GuiController> ().ShowMessage (string.Format ("+{0} {1}", amount, SoomlaStart.languageManager.GetTextValue ("XDiamonds").ToUpper ())));
            SfxManager.Instance.PlayUnlockBall ();
            rewardedCounter = 0;
            interstitialCounter = 0;
        }
        if (adState.Equals ("incentivized_result_incomplete"))
        {

        }
        if (adState.Equals ("show"))
        {
            // Disable gameplay, pause music, etc.
            Time.timeScale = 0;
            AudioListener.volume = 0;
        }
        if (adState.Equals ("hide"))
        {
            // Enable gameplay, resume music, etc.
            Time.timeScale = 1;
            AudioListener.volume = 1;
        }
        if (adState.Equals ("click"))
        {

        }
        if (adState.Equals ("failed"))
        {
            StartCoroutine (FindObjectOfType<GuiController> ().ShowMessage ("ERROR! CAN'T SHOW AD"));
        }
        if (adState.Equals ("available"))
        {

        }
    }

    private void InterstitialAdCallbacks (string adState, string adTag)
    {
        if (adState.Equals ("show"))
        {
            AudioListener.volume = 0;
        }
        if (adState.Equals ("hide"))
        {
            AudioListener.volume = 1;
        }
        if (adState.Equals ("failed"))
        {
        }
        if (adState.Equals ("available"))
        {// Interstitial available.
        }
        if (adState.Equals ("fetch_failed"))
        {}
        if (adState.Equals ("audio_starting"))
        {}
        if (adState.Equals ("audio_finished"))
        {}
    }

}
