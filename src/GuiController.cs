/*
 * Drives the game's menu canvas. It listens to GameController's static start, play, game-over and
 * tutorial events, hides every panel, then runs a coroutine that fades or slides the chosen panel
 * in. The game-over path picks a single promo case and times its button, the texts, the bottom
 * buttons and the square around it. Button handlers cover rating, Facebook, sharing a cropped
 * screenshot through an Android send intent, leaderboards, ads and a move to scene 2. Handlers are
 * subscribed in Awake and removed in OnDestroy, so the static events let go of this instance when
 * it is destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LORVIVIO;

public class GuiController : MonoBehaviour
{

    public GameObject PlayGUI;
    public GameObject GameOverGUI;
    public GameObject StartGUI;
    public GameObject TutorialGUI;
    public GameObject ScreenShotGUI;

    public Text messageText;

    public GameObject EarnDiamondsButton;
    public GameObject PromoShareButton;
    public GameObject FreeGiftButton;
    public GameObject UnlockCharacterButton;

    public GameObject GameOverBottomButtons;
    public GameObject StartBottomButtons;

    /// <summary>
    /// Time of the last Escape press. A second press less than 2 seconds later quits.
    /// </summary>
    private float lastBackButton = 0;

    private string appstoreLink = "https://play.google.com/store/apps/details?id=com.telbetor.cyletia";

    /// <summary>
    /// Each array is revealed one entry at a time, 0.2 s apart, by GameOverTextFadeIn and
    /// StartTextFadeInCoroutine.
    /// </summary>
    public Text[] gameoverTextFadeIn;
    public Text[] startTextFadeIn;

    /// <summary>
    /// Number of diamonds PromoShare adds and then announces.
    /// </summary>
    private int shareDIamondAmount = 40;

    void Awake()
    {
        // The events are static and outlive this object, so OnDestroy must remove these same four
        // handlers.
        GameController.OnGameStart += ShowStartGUI;
        GameController.OnGamePlay += ShowPlayGUI;
        GameController.OnGameOver += ShowGameOverGUI;
        GameController.OnTutorial += ShowTutorialGUI;
        messageText.enabled = false;

        // Parks the game-over bottom buttons at local y -200 so GOBottomButtonsMoveIn can slide
        // them up later.
        HideBottomGOButtons();

        FindObjectOfType<AdsManager>().HideTelbetorSquare();
    }

    void Update()
    {
        CheckBackExit();
    }

    private void CheckBackExit() //back button exit
    {
        // Escape is ignored during play. Example: a press at 10.0 s stores 10.0, and a press at
        // 11.5 s comes 1.5 s later and quits. A press at 12.5 s instead only restarts the window.
        if (GameController.Instance.Gamestate == GameStates.Play)
            return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Time.time - lastBackButton < 2)
                Application.Quit();
            else
                lastBackButton = Time.time;
        }
    }

    /// <summary>
    /// Fades every active Text and Image under this canvas to transparent over 0.2 s before the
    /// scene is left.
    /// </summary>
    private void GUIFadeOut()
    {
        foreach (Text t in GetComponentsInChildren<Text>())
            t.CrossFadeAlpha(0, 0.2f, false);

        foreach (Image i in GetComponentsInChildren<Image>())
            i.CrossFadeAlpha(0, 0.2f, false);
    }

    public void ReloadScene()
    {
        GUIFadeOut();
        FindObjectOfType<AdsManager>().HideTelbetorSquare();
        // The fade is started but not awaited, so the reload goes ahead while it runs.
        GameController.Instance.ReloadScene();
    }
    #region ShowGUI
    /*
     * Show On Start
     */
    private void ShowStartGUI()
    {
        HideAllGUI();
        // The start bottom buttons slide in while the start texts wait 0.5 s and then fade in.
        StartCoroutine(SBottomButtonsMoveIn());
        StartCoroutine(StartGui());
    }

    /*
     * Show On Play
     */
    private void ShowPlayGUI()
    {
        HideAllGUI();
        StartCoroutine(PlayGui());
    }

    /*
     * Showt On Game Over
     */
    private void ShowGameOverGUI()
    {
        HideAllGUI();
        StartCoroutine(GameOverGui());
    }

    public void TutorialButtonPlay()
    {
        GameController.Instance.Tutorial();
    }

    public void ShowTutorialGUI()
    {
        HideAllGUI();
        StartCoroutine(TutorialGui());
        // Both coroutines run at once. ImagesFadeIn covers every active Image under this canvas,
        // not only the tutorial panel.
        StartCoroutine(ImagesFadeIn());
    }

    #endregion

    /// <summary>
    /// Every Show method calls this first, so only the panel it then activates is visible.
    /// ScreenShotGUI is not touched here.
    /// </summary>
    private void HideAllGUI()
    {
        StartGUI.SetActive(false);
        PlayGUI.SetActive(false);
        GameOverGUI.SetActive(false);
        TutorialGUI.SetActive(false);
    }


    void OnDestroy()
    {
        GameController.OnGameStart -= ShowStartGUI;
        GameController.OnGamePlay -= ShowPlayGUI;
        GameController.OnGameOver -= ShowGameOverGUI;
        GameController.OnTutorial -= ShowTutorialGUI;
    }

    IEnumerator PlayGui() //top panel
    {
        PlayGUI.SetActive(true);
        foreach (Text t in PlayGUI.GetComponentsInChildren<Text>())
        {
            // Alpha is set to 0 instantly and then faded to 1 over 2 s, so the fade starts from
            // invisible even if a text was already showing.
            t.CrossFadeAlpha(0,0,false);
            t.CrossFadeAlpha(1, 2, false);
        }
        yield return null;
    }

    IEnumerator StartGui()
    {
        StartGUI.SetActive(true);

        StartTextHide();
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(StartTextFadeInCoroutine());
        yield return null;
    }

    private void GameOverTextHide()
    {
        foreach (Text textobj in gameoverTextFadeIn)
            textobj.CrossFadeAlpha(0, 0, false);
    }

    IEnumerator GameOverTextFadeIn()
    {
        foreach (Text textobj in gameoverTextFadeIn)
        {
            // Each text waits 0.2 s and then starts a 1 s fade. With three texts, the last one
            // starts at 0.6 s and is opaque at 1.6 s.
            yield return new WaitForSeconds(0.2f);
            textobj.CrossFadeAlpha(1, 1, false);
        }
    }

    private void StartTextHide()
    {
        foreach (Text textobj in startTextFadeIn)
            textobj.CrossFadeAlpha(0, 0, false);
    }

    IEnumerator StartTextFadeInCoroutine()
    {
        foreach (Text textobj in startTextFadeIn)
        {
            yield return new WaitForSeconds(0.2f);
            textobj.CrossFadeAlpha(1, 1, false);
        }
    }

    IEnumerator GameOverGui() //bottom panel
    {
        GameOverGUI.SetActive(true);
        // Texts are hidden at once so they can fade in after the promo button.
        GameOverTextHide();
        // Counts game-over screens in a static counter on AdsManager.
        AdsManager.telbetorSquareCounter++;
        bool showSquare = false;

        yield return null;

        float promoDelay = 0.25f;

        GameObject buttonToShow;
        float textDelay;
        float bottomDelay;

        // Only the first matching case applies, in this order: interstitial, rewarded video,
        // random unlock, share promo, free gift. The interstitial case shows no button, and only
        // the last three cases request the square.
        if (FindObjectOfType<AdsManager>().CanShowInterstitial())
        {
            buttonToShow = null;
            textDelay = promoDelay + 1f;
            bottomDelay = promoDelay + 1f;

            StartCoroutine(ShowInterstitial());
        }
        else if (FindObjectOfType<AdsManager>().CanShowRewardedVideo())
        {
            buttonToShow = EarnDiamondsButton;
            textDelay = promoDelay + 0.5f;
            bottomDelay = promoDelay + 0.5f;
        }
        else if (LORVIVIO.Economy.Economy.CanRandomUnlock())
        {
            buttonToShow = UnlockCharacterButton;
            textDelay = promoDelay + 1f;
            bottomDelay = promoDelay + 1f;
            showSquare = true;
        } 
        else if (GameController.Instance.points >= 20 && GameController.Instance.points > SoomlaStart.GetBestScore() * 0.9f)
        {
            buttonToShow = PromoShareButton;
            textDelay = promoDelay + 0.5f;
            bottomDelay = promoDelay + 0.5f;
            showSquare = true;
        }
        else
        {
            buttonToShow = FreeGiftButton;

            // If the next gift time is still in the future, the plain 0.25 s delay is kept. Once
            // it has passed, the button blinks and rotates, and texts and buttons wait an extra
            // second.
            if ((SoomlaStart.NextGiftTime() - System.DateTime.Now).TotalMilliseconds > 0)
            {
                textDelay = promoDelay;
                bottomDelay = promoDelay;
            }
            else
            {
                textDelay = promoDelay + 1f;
                bottomDelay = promoDelay + 1f;

                FreeGiftButton.GetComponent<PromoButton>().blink = true;
                FreeGiftButton.GetComponent<PromoButton>().rotate = true;
            }

            showSquare = true;
        }

        // The bottom buttons run on their own timer of bottomDelay seconds, alongside the rest of
        // this coroutine.
        StartCoroutine(GOBottomButtonsMoveIn(bottomDelay));
        yield return null;

        if (buttonToShow != null)
        {
            // The promo button appears after promoDelay. Its texts and images are made transparent
            // and then faded to full over 0.5 s.
            yield return new WaitForSeconds(promoDelay);

            buttonToShow.SetActive(true);
            foreach (Text t in buttonToShow.GetComponentsInChildren<Text>())
            {
                t.CrossFadeAlpha(0, 0, false);
            }

            foreach (Image i in buttonToShow.GetComponentsInChildren<Image>())
            {
                i.CrossFadeAlpha(0, 0, false);
            }

            foreach (Text t in buttonToShow.GetComponentsInChildren<Text>())
            {
                t.CrossFadeAlpha(1, 0.5f, false);
            }

            foreach (Image i in buttonToShow.GetComponentsInChildren<Image>())
            {
                i.CrossFadeAlpha(1, 0.5f, false);
            }
        }

        // Waits out the rest of textDelay. With the rewarded-video button, 0.25 s plus 0.5 s gives
        // 0.75 s. With no button the 0.25 s wait was skipped, so the texts start after 1 s instead
        // of 1.25 s.
        yield return new WaitForSeconds(textDelay - promoDelay);
        StartCoroutine(GameOverTextFadeIn());

        yield return new WaitForSeconds(0.2f);

        // The square is requested 0.2 s after the texts begin fading in.
        if(showSquare)
        {
            FindObjectOfType<AdsManager>().ShowTelbetorSquare();
        }
    }

    IEnumerator ShowInterstitial()
    {
        // Shows the interstitial 0.5 s after the game-over panel opens.
        yield return new WaitForSeconds(0.5f);
        FindObjectOfType<AdsManager>().ShowInterstitial();
    }

    IEnumerator TutorialGui() //tutorial panel
    {
        TutorialGUI.SetActive(true);

        foreach (Text t in TutorialGUI.GetComponentsInChildren<Text>())
            t.CrossFadeAlpha(0, 0, false);

        foreach (Text t in TutorialGUI.GetComponentsInChildren<Text>())
        {
            yield return new WaitForSeconds(0.2f);
            t.CrossFadeAlpha(1, 0.6f, false);
        }
        yield return null;
    }

    /// <summary>
    /// Buttons are disabled while invisible, so they cannot be pressed mid-fade. They are
    /// re-enabled at 1.5 s, 0.3 s before their 0.8 s fade ends. Each button needs an Image on its
    /// own GameObject.
    /// </summary>
    IEnumerator ButtonsFadeIn() //ALL MENU BUTTONS
    {
        Button[] buttons = GetComponentsInChildren<Button>();
        foreach (Button btn in buttons)
        {
            btn.enabled = false;
            btn.gameObject.GetComponent<Image>().CrossFadeAlpha(0, 0, false);
        }
        yield return new WaitForSeconds(1);
        foreach (Button btn in buttons)
            btn.gameObject.GetComponent<Image>().CrossFadeAlpha(1, 0.8f, false);
        yield return new WaitForSeconds(0.5f);
        foreach (Button btn in buttons)
        {
            btn.enabled = true;
        }
    }

    /// <summary>
    /// Only the first Text found under each image is faded. Buttons are re-enabled as their fade
    /// starts, 0.2 s in.
    /// </summary>
    IEnumerator ImagesFadeIn()
    {
        Image[] images = GetComponentsInChildren<Image>();
        foreach (Image img in images)
        {
            if (img.GetComponent<Button>() != null)
                img.GetComponent<Button>().enabled = false;
            img.CrossFadeAlpha(0, 0f, false);
            if (img.GetComponentInChildren<Text>() != null)
                img.GetComponentInChildren<Text>().CrossFadeAlpha(0, 0f, false);
        }

        yield return new WaitForSeconds(0.2f);

        foreach (Image img in images)
        {
            img.CrossFadeAlpha(1, 0.8f, false);
            if (img.GetComponentInChildren<Text>() != null)
                img.GetComponentInChildren<Text>().CrossFadeAlpha(1, 0.8f, false);
            if (img.GetComponent<Button>() != null)
                img.GetComponent<Button>().enabled = true;
        }
    }

    public void Rate()
    {

        Application.OpenURL(appstoreLink);
    }

    private const string facebookAppLink = "fb://page/100000000000001";
    private const string facebookLink = "https://www.facebook.com/100000000000001";

    public void Facebook()
    {
        StartCoroutine(OpenFacebook());
    }

    IEnumerator OpenFacebook()
    {
        // Tries the app URI first. If the app is left for it, OnApplicationPause fires within the
        // 1 s wait; with no pause, the web page is opened instead.
        mIsAppLeft = false;
        Application.OpenURL(facebookAppLink);
        yield return new WaitForSeconds(1f);
        if (mIsAppLeft)
            mIsAppLeft = false;
        else
            Application.OpenURL(facebookLink);
    }

    private bool mIsAppLeft;

    void OnApplicationPause(bool inIsPause)
    {
        // The argument is not checked, so both pausing and resuming set the flag.
        mIsAppLeft = true;
    }

    public void LaunchBallSelect()
    {
        FindObjectOfType<AdsManager>().HideTelbetorSquare();
        GUIFadeOut();
        StartCoroutine(LaunchBallSceneCoroutine());
    }

    IEnumerator LaunchBallSceneCoroutine()
    {
        // The camera fade gets 0.1 s before scene 2 starts loading asynchronously.
        Camera.main.GetComponent<CameraFollow>().FadeOut();
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadSceneAsync(2);
    }

    public void PlayButtonTouch() //sound on menu button click
    {
        SfxManager.Instance.PlayGUITap();
    }

    public void PlayError() //sound on menu button non click
    {
        SfxManager.Instance.PlayGUIError();
    }

    public void ShowLeaderboards() //gamecenter and gpgs leaderboards
    {
        GameServicesHeleper.ShowLeaderBoards();
    }

    public IEnumerator ShowMessage(string message)
    {
        // Timeline: fade in over 0.5 s, hold until 2 s, fade out over 1 s, then disable at 3 s.
        // Calls running at the same time all drive the same Text.
        messageText.text = message;
        messageText.enabled = true;
        messageText.CrossFadeAlpha(0, 0, false);
        messageText.CrossFadeAlpha(1, 0.5f, false);

        yield return new WaitForSeconds(2);
        messageText.CrossFadeAlpha(0, 1, true);
        yield return new WaitForSeconds(1);
        messageText.enabled = false;
    }


    public void ShowRewordedAd()
    {
        FindObjectOfType<AdsManager>().ShowRewardedVideo();
        EarnDiamondsButton.SetActive(false);
    }

    public void RandomUnlock()
    {
        // Sets the static randomUnlock flag, then hides the button (animated through PromoButton
        // when one is present) and leaves for scene 2.
        SoomlaStart.randomUnlock = true;
        if (UnlockCharacterButton.GetComponent<PromoButton>() != null)
            UnlockCharacterButton.GetComponent<PromoButton>().Hide();
        else
            UnlockCharacterButton.SetActive(false);
        LaunchBallSelect();
    }

    public void Share()
    {
        FindObjectOfType<AdsManager>().HideTelbetorSquare();
        StartCoroutine(ShareMedia());
    }

    public void PromoShare()
    {
        if (PromoShareButton.GetComponent<PromoButton>() != null)
            PromoShareButton.GetComponent<PromoButton>().Hide();
        else
            PromoShareButton.SetActive(false);
        // Diamonds are added right away. Two seconds later, GiveShareDiamonds plays a sound and
        // shows the "+40" message.
        SoomlaStart.AddDiamonds(shareDIamondAmount);
        Share();
        Invoke("GiveShareDiamonds", 2f);
    }

    private void GiveShareDiamonds()
    {
        GiveDiamonds(shareDIamondAmount);
    }

    void GiveDiamonds(int amount)
    {
        SfxManager.Instance.PlayUnlockBall();
        // With amount 40, the message is "+40 " followed by the localized XDiamonds text in upper
        // case.
        StartCoroutine(ShowMessage(string.Format("+{0} {1}", amount, SoomlaStart.languageManager.GetTextValue("XDiamonds").ToUpper())));
    }

    IEnumerator ShareMedia()
    {
        // The screenshot panel takes the game-over panel's place for the frame that is captured.
        ScreenShotGUI.SetActive(true);
        GameOverGUI.SetActive(false);

        // The capture skips the bottom eighth of the screen. On a 1080x1920 screen the texture is
        // 1080x1680 and reading starts at y 240, because ReadPixels counts y from the bottom.
        Texture2D tex = new Texture2D(Screen.width, Screen.height * 7 / 8, TextureFormat.RGB24, false);
        // ReadPixels has to run after the frame has rendered with the switched panels, so the end
        // of the frame is awaited first.
        yield return new WaitForEndOfFrame();
        tex.ReadPixels(new Rect(0, Screen.height / 8, tex.width, tex.height), 0, 0, false);
        tex.Apply();
        // Each share overwrites the same PNG under persistentDataPath. The texture is then
        // destroyed to free it.
        File.WriteAllBytes(Application.persistentDataPath + "/" + FILE_NAME, tex.EncodeToPNG());
        Destroy(tex);


        ScreenShotGUI.SetActive(false);
        GameOverGUI.SetActive(true);

        yield return null;
        // The localized share text is a format string: {0} receives the points and {1} the store
        // address.
        string sharetext = SoomlaStart.languageManager.GetTextValue("sharetext");
        ShareScreenshotWithText(string.Format(sharetext, GameController.Instance.points, appstoreLink), Application.persistentDataPath + "/" + FILE_NAME);
    }

    private const string FILE_NAME = "screenshot.png";

    public void AdTest()
    {
        Heyzap.HeyzapAds.ShowMediationTestSuite();
    }

    public IEnumerator GOBottomButtonsMoveIn(float delay)
    {
        // Buttons snap to local y -200. After the delay, each tweens to 0 over 0.5 s with an
        // OutBack overshoot, 0.05 s apart; four buttons start at delay, +0.05, +0.10 and +0.15 s.
        HideBottomGOButtons();
        yield return new WaitForSeconds(delay);

        foreach(Button btn in GameOverBottomButtons.GetComponentsInChildren<Button>())
        {
            btn.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.05f);
        }
    }

    public IEnumerator SBottomButtonsMoveIn()
    {
        // Same slide as the game-over buttons but with a fixed 0.1 s delay. These buttons are
        // parked here rather than in Awake.
        foreach (Button btn in StartBottomButtons.GetComponentsInChildren<Button>())
        {
            btn.transform.DOLocalMoveY(-200, 0);
        }

        yield return new WaitForSeconds(0.1f);

        foreach (Button btn in StartBottomButtons.GetComponentsInChildren<Button>())
        {
            btn.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void HideBottomGOButtons()
    {
        foreach (Button btn in GameOverBottomButtons.GetComponentsInChildren<Button>())
        {
            btn.transform.DOLocalMoveY(-200, 0);
        }
    }

    public void LocalizationCode()
    {
        // Shows the device culture's language code next to Unity's system language as a 3-second
        // message.
        StartCoroutine(ShowMessage(string.Format("{0}, {1}", SoomlaStart.languageManager.GetDeviceCultureIfSupported().languageCode, Application.systemLanguage)));
    }

    public void ShareScreenshotWithText(string text, string screenShotPath)
    {
        Share(text, screenShotPath, string.Empty);
    }

    public void Share(string shareText, string imagePath, string url, string subject = "")
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", chooser);
    }
}
