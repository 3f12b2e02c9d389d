/*
 * Keeps one persistent object that loads the game's saved state and offers static helpers that the
 * rest of the game calls for scores, counters, skins, currency, ads and timed gifts. Awake runs
 * once per launch. It counts the boot, makes sure a skin is owned and equipped, makes sure a gift
 * time is stored, and then picks the device language. Scores, counters and gift times go through
 * SecurePlayerPrefs, while the rated flag uses plain PlayerPrefs. Currency and skin ownership are
 * handed to the economy class, and ad state to the purchaser. GetCurrentSkinID and EquipSkin share
 * the cached skin id.
 */
using UnityEngine;
using System.Globalization;
using System.Collections.Generic;

using SmartLocalization;
using System;

public class SoomlaStart : MonoBehaviour
{

    /// <summary>
    /// TileController reads this to skip the optional splash effects on tiles.
    /// </summary>
    public static bool LowEndDevice = false;
    public static bool randomUnlock;
    public static SoomlaStart soomlaStart;
    public static int lastPoints;
    public static int gamesPlayedSession = 0;
    public static LanguageManager languageManager;

    const string BEST_SCORE_KEY = "best_score";
    const string GAMES_PLAYED_KEY = "games_played";
    const string GAME_BOOTUPS_KEY = "games_bootups";
    public static int lastFreeGift = 0;
    public static int lastRewardedAds = 0;
    /// <summary>
    /// NextGiftTime uses this as minutes for the fallback gift time it returns.
    /// </summary>
    public const int freeGiftInterval = 15;
    public const int rewardedInterval = 4;
    /// <summary>
    /// These are the bounds, in seconds, for the random gap SetUpNextGift picks. Random.Range
    /// excludes the upper bound, so gaps run from 480 to 1439 seconds.
    /// </summary>
    const int maxGiftInterval = 1440;
    const int minGiftInterval = 480;
    /// <summary>
    /// The round-trip date format lets stored gift times parse back exactly, whatever the device
    /// culture.
    /// </summary>
    const string FMT = "O";
    const string NEXT_GIFT_TIME_KEY = "next_gift_time";


    /// <summary>
    /// The cached equipped skin stays empty until Initialize or EquipSkin sets it. While it is
    /// empty, callers get the default ball.
    /// </summary>
    private static string currentSkinID = string.Empty;

    /// <summary>
    /// The handler is attached before the switch, so any change event the switch raises reaches it.
    /// When the device culture isn't supported, nothing is switched and the culture the manager
    /// already has stays loaded.
    /// </summary>
    void SetUpLanguage()
    {
        SmartCultureInfo currentCultureInfo = LanguageManager.Instance.GetDeviceCultureIfSupported();
        languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnLanguageChanged;


        if (currentCultureInfo != null)
        {
            Debug.Log("The device language is " + currentCultureInfo.languageCode);

            languageManager.ChangeLanguage(currentCultureInfo.languageCode);

            Debug.Log(languageManager.CurrentlyLoadedCulture.languageCode);

        }
        else
        {
            Debug.Log("The device language is not available in the current application. Loading default.");

        }


    }

    void OnLanguageChanged(LanguageManager languageManager)
    {
        Debug.Log("on language changed to " + languageManager.CurrentlyLoadedCulture.languageCode);
    }



    /// <summary>
    /// A second instance only logs an error and then takes over the static reference, so the last
    /// one awakened wins. Initialize must run before anything reads the skin cache. NextGiftTime is
    /// called only so that a first gift time gets stored; its result is dropped.
    /// </summary>
    protected void Awake()
    {
        lastPoints = -1;
        DontDestroyOnLoad(gameObject);

        if (soomlaStart != null)
        {
            Debug.LogError("You created multiple instances of SoomlaStart");
        }

        soomlaStart = this;

        Initialize();
        NextGiftTime();

        SetUpLanguage();




    }

    // Use this for initialization
    void Start()
    {
    }



    public void ProcessAuthentication(bool sucess)
    {
    }

    void UM_GameServiceManager_OnPlayerConnected()
    {
        GameServicesHeleper.ReportBestScore(GetBestScore());
    }

    void Authenticate()
    {
        GameServicesHeleper.Authenticate();
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Clears the shared reference so static lookups don't reach a destroyed object.
    /// </summary>
    protected void OnDestroy()
    {
        if (soomlaStart != null)
        {
            soomlaStart = null;
        }
    }

    /// <summary>
    /// Every launch counts one boot. A player with no ball1 balance is given one and has it
    /// equipped, so a first launch has an owned, equipped skin to cache.
    /// </summary>
    private void Initialize()
    {
        IncreaseBootups();

        if (LORVIVIO.Economy.Economy.GetItemBalance("ball1") <= 0)
        {
            LORVIVIO.Economy.Economy.GiveItem("ball1", 1);
            LORVIVIO.Economy.Economy.EquipItem("ball1");
        }
        currentSkinID = LORVIVIO.Economy.Economy.GetEquippedItemID();
    }

    public static string GetCurrentSkinID()
    {
        return string.IsNullOrEmpty(currentSkinID) ? "ball1" : currentSkinID;
    }

    public static List<string> GetAllBallIDs()
    {
        return LORVIVIO.Economy.Economy.ITEM_IDs;
    }

    /// <summary>
    /// Ids missing from the economy's item list are ignored without error. Otherwise both the cache
    /// and the economy's equipped item change.
    /// </summary>
    public static void EquipSkin(string id)
    {
        if (!GetAllBallIDs().Contains(id))
        {
            return;
        }

        currentSkinID = id;
        LORVIVIO.Economy.Economy.EquipItem(id);
    }

    /// <summary>
    /// Returns the whole days since the stored first-play date, truncated: a start 3 days and 20
    /// hours ago gives 3. If no date is stored, or the stored one fails to parse under the current
    /// culture, the current time is stored as the new start and 0 is returned.
    /// </summary>
    public static int DaysOfPlay()
    {
        string cellKey = "startdate";
        string datefirst = SecPlayerPrefs.SecurePlayerPrefs.GetString(cellKey);

        if (!string.IsNullOrEmpty(datefirst))
        {
            try
            {
                DateTime start = DateTime.Parse(datefirst);
                TimeSpan t = DateTime.Now - start;
                return t.Days;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
        SecPlayerPrefs.SecurePlayerPrefs.SetString(cellKey, DateTime.Now.ToString());
        return 0;
    }

    /// <summary>
    /// Returns true once the stored integer is above zero. SetRatedTrue writes 1 under the same
    /// key.
    /// </summary>
    public static bool Rated()
    {
        string cellKey = "startdate";
        int rated = PlayerPrefs.GetInt(cellKey);

        if (rated > 0)
        {
            return true;
        }

        return false;

    }

    public static void SetRatedTrue()
    {
        string cellKey = "startdate";

        PlayerPrefs.SetInt(cellKey, 1);



    }

    public static int GetBestScore()
    {

        return SecPlayerPrefs.SecurePlayerPrefs.GetInt(BEST_SCORE_KEY);
    }

    public static int GetGamesPlayed()
    {
        return SecPlayerPrefs.SecurePlayerPrefs.GetInt(GAMES_PLAYED_KEY);
    }

    public static int GetDiamonds()
    {
        return LORVIVIO.Economy.Economy.GetCurrencyBalance();
    }

    public static void AddDiamonds(int amount)
    {
        LORVIVIO.Economy.Economy.GiveCurrency(amount);
    }

    /// <summary>
    /// Every score is reported to game services, but the local best changes only on a strict
    /// improvement. With a best of 50, a score of 50 is reported but not stored.
    /// </summary>
    public static void SetBestScore(int score)
    {
        GameServicesHeleper.ReportBestScore(score);

        if (score <= GetBestScore())
        {
            return;
        }

        SecPlayerPrefs.SecurePlayerPrefs.SetInt(BEST_SCORE_KEY, score);
    }

    public static void AddGamePlayed()
    {
        int gamesPlayed = GetGamesPlayed() + 1;

        SecPlayerPrefs.SecurePlayerPrefs.SetInt(GAMES_PLAYED_KEY, gamesPlayed);
    }

    /// <summary>
    /// Starts the no-ads purchase only while ads are still being shown.
    /// </summary>
    public static void BuyNoAds()
    {
        if (Purchaser.Instance.ShowAds())
        {
            Purchaser.Instance.BuyNoAds();
        }
    }

    public static bool ShowAds()
    {
        return Purchaser.Instance.ShowAds();
    }

    public static void RestorePurchases()
    {
        Purchaser.Instance.RestorePurchases();
    }

    public static bool DisplayAds()
    {
        return ShowAds();
    }

    public static int GetGameBootups()
    {
        return SecPlayerPrefs.SecurePlayerPrefs.GetInt(GAME_BOOTUPS_KEY);
    }

    public static void IncreaseBootups()
    {
        int gameBootups = GetGameBootups() + 1;
        SecPlayerPrefs.SecurePlayerPrefs.SetInt(GAME_BOOTUPS_KEY, gameBootups);
    }

    /// <summary>
    /// If no time is stored yet, a first gift is scheduled three minutes out. The stored string is
    /// parsed with the round-trip format. The 15-minute fallback is returned only when reading or
    /// parsing throws. In that case storage is also rewritten with a fresh random time, so the next
    /// call can return a different value.
    /// </summary>
    public static DateTime NextGiftTime()
    {
        if (!SecPlayerPrefs.SecurePlayerPrefs.HasKey(NEXT_GIFT_TIME_KEY))
            SetUpFirstGift();

        DateTime nextGiftTime = DateTime.Now.AddMinutes(freeGiftInterval);

        string giftTimeString = "";
        try
        {
            giftTimeString = SecPlayerPrefs.SecurePlayerPrefs.GetString(NEXT_GIFT_TIME_KEY);

            nextGiftTime = DateTime.ParseExact(giftTimeString, FMT, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            SetUpNextGift();
        }

        return nextGiftTime;

    }

    /// <summary>
    /// Schedules the next gift a random 480 to 1439 seconds from now. A draw of 600, for example,
    /// stores a time ten minutes ahead.
    /// </summary>
    public static void SetUpNextGift()
    {
        int nextInterval = UnityEngine.Random.Range(minGiftInterval, maxGiftInterval);
        DateTime nextGiftTime = DateTime.Now.AddSeconds(nextInterval);
        SecPlayerPrefs.SecurePlayerPrefs.SetString(NEXT_GIFT_TIME_KEY, nextGiftTime.ToString(FMT));
    }

    public static void SetUpFirstGift()
    {
        // Set Up next Gift time after 3 min
        int nextInterval = 180; // 3 min 
        DateTime nextGiftTime = DateTime.Now.AddSeconds(nextInterval);
        SecPlayerPrefs.SecurePlayerPrefs.SetString(NEXT_GIFT_TIME_KEY, nextGiftTime.ToString(FMT));
    }
}
