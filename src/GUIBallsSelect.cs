/*
 * Drives the ball shop screen. On start it fades its UI in, and it centers the camera on a ball's
 * tile and switches the circle button between play, follow and locked-with-price states. Pressing
 * the button does one of three things: equips an owned ball and loads scene index 1, opens the
 * Facebook page for ball2, or pans the camera and runs a random unlock. While the component is
 * enabled, balance changes from Economy come back through BallUnlocked, which re-centers the
 * camera and refreshes the button. currentBallID holds the ball that the button acts on.
 */
using DG.Tweening;
using LORVIVIO.Economy;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class GUIBallsSelect : MonoBehaviour
{
	public Sprite playImage;
	public Sprite lockImage;
	public Sprite fbImage;
	public Text costTextCircle;
	public Text follow;
	public Button buttonCircle;
	private string currentBallID;
	private const string facebookAppLink = "fb://page/100000000000000";
	private const string facebookLink = "https://www.facebook.com/100000000000000";
	/// <summary>
	/// Set by OnApplicationPause and read by OpenFacebook one second after the app link is opened,
	/// to tell whether the app went to the background.
	/// </summary>
	private bool mIsAppLeft;
	public void AdTest()
	{
		Heyzap.HeyzapAds.ShowMediationTestSuite();
	}
	private void GUIFadeOut()
	{
		Text[] texts = base.GetComponentsInChildren<Text>();
		for (int i = 0; i < texts.Length; i++)
		{
			Text text = texts[i];
			text.CrossFadeAlpha(0f, 0.2f, false);
		}
		Image[] images = base.GetComponentsInChildren<Image>();
		for (int j = 0; j < images.Length; j++)
		{
			Image image = images[j];
			image.CrossFadeAlpha(0f, 0.2f, false);
		}
	}
	private void Start()
	{
		UnityEngine.Object.FindObjectOfType<AdsManager>().HideTelbetorSquare();
		Text[] texts = base.GetComponentsInChildren<Text>();
		for (int i = 0; i < texts.Length; i++)
		{
			Text text = texts[i];
			// Alpha snaps to 0 at once and then fades to 1 over one second, so every text and
			// image on the screen fades in together.
			text.CrossFadeAlpha(0f, 0f, false);
			text.CrossFadeAlpha(1f, 1f, false);
		}
		Image[] images = base.GetComponentsInChildren<Image>();
		for (int j = 0; j < images.Length; j++)
		{
			Image image = images[j];
			image.CrossFadeAlpha(0f, 0f, false);
			image.CrossFadeAlpha(1f, 1f, false);
		}
	}
	private void Update()
	{
		this.CheckBackExit();
	}
	private void CheckBackExit()
	{
		if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
		{
			this.BackToMainScene();
		}
	}
	private void OnEnable()
	{
		// Paired with OnDisable so the handler does not stay attached to the static event after
		// this object is disabled or destroyed.
		Economy.OnItemBalanceChanged += this.Economy_OnItemBalanceChanged;
	}
	private void Economy_OnItemBalanceChanged(string itemID, int amount)
	{
		// The amount is ignored; any balance change makes that item the current ball and refreshes
		// the camera and button.
		this.BallUnlocked(itemID);
	}
	private void OnDisable()
	{
		Economy.OnItemBalanceChanged -= this.Economy_OnItemBalanceChanged;
	}
	public void ButtonBallClick()
	{
		// An owned ball (balance above zero) is equipped and the main scene loads; the return
		// keeps the unlock paths from running.
		if (Economy.GetItemBalance(this.currentBallID) > 0)
		{
			SoomlaStart.EquipSkin(this.currentBallID);
			base.StartCoroutine(this.LoadMainSceneCoroutine());
			return;
		}
		if (this.currentBallID == "ball2")
		{
			this.Facebook();
			// A second later UnlockFacebookBall gives the item only if Facebook has not already.
			base.Invoke("UnlockFacebookBall", 1f);
			return;
		}
		this.UnlockRandomBall();
	}
	public void UnlockRandomBall()
	{
		base.StartCoroutine(this.UnlockRandomBallCoroutine());
	}
	private IEnumerator UnlockRandomBallCoroutine()
	{
		// The camera pan and the one-second wait come before the affordability check, so the
		// chosen ball is shown first; when CanRandomUnlock is false only the error sound plays and
		// nothing is unlocked.
		string randomBallID = Economy.GetRandomUnlockBall();
		this.MoveTo(randomBallID, 1f);
		yield return new WaitForSeconds(1f);
		if (Economy.CanRandomUnlock())
		{
			Economy.RandomUnlock(randomBallID);
		}
		else
		{
			SfxManager.Instance.PlayGUIError();
		}
		yield break;
	}
	private void UnlockFacebookBall()
	{
		if (Economy.GetItemBalance("ball2") == 0)
			Economy.GiveItem("ball2", 1);
	}
	private void MoveTo(string ballID, float time)
	{
		// Starts an X-only tween of the main camera for every tile whose ballID matches; Y and Z
		// are left as they are.
		TileShop[] tileShops = UnityEngine.Object.FindObjectsOfType<TileShop>();
		for (int i = 0; i < tileShops.Length; i++)
		{
			TileShop tileShop = tileShops[i];
			if (tileShop.ballID == ballID)
			{
				UnityEngine.Camera.main.transform.DOMoveX(tileShop.transform.position.x, time, false).SetEase(Ease.OutQuad);
			}
		}
	}
	public void BackToMainScene()
	{
		Text[] texts = base.GetComponentsInChildren<Text>();
		for (int i = 0; i < texts.Length; i++)
		{
			Text text = texts[i];
			text.CrossFadeAlpha(0f, 0.2f, false);
		}
		Image[] images = base.GetComponentsInChildren<Image>();
		for (int j = 0; j < images.Length; j++)
		{
			Image image = images[j];
			image.CrossFadeAlpha(0f, 0.2f, false);
		}
		base.StartCoroutine(this.LoadMainSceneCoroutine());
	}
	public void BallUnlocked(string ballID)
	{
		TileShop[] tileShops = UnityEngine.Object.FindObjectsOfType<TileShop>();
		// If no TileShop matches ballID, x stays -1 and the camera still moves there.
		float x = -1f;
		for (int i = 0; i < tileShops.Length; i++)
		{
			TileShop tileShop = tileShops[i];
			if (tileShop.ballID == ballID)
			{
				this.currentBallID = ballID;
				x = tileShop.transform.position.x;
			}
		}
		UnityEngine.Camera.main.transform.DOMoveX(x, 0.5f, false).SetEase(Ease.InOutCirc);
		this.ButtonBallSetupCircle(ballID);
	}
	public void ButtonBallSetupCircle(string ballID)
	{
		this.currentBallID = ballID;
		if (Economy.GetItemBalance(ballID) > 0)
		{
			this.costTextCircle.gameObject.SetActive(false);
			this.buttonCircle.GetComponent<Image>().sprite = this.playImage;
			this.follow.gameObject.SetActive(false);
			return;
		}
		// ball2 never gets a price: while unowned it shows the Facebook sprite and the follow text
		// instead of a cost.
		if (ballID == "ball2")
		{
			this.buttonCircle.GetComponent<Image>().sprite = this.fbImage;
			this.costTextCircle.gameObject.SetActive(false);
			this.follow.gameObject.SetActive(true);
			return;
		}
		this.costTextCircle.gameObject.SetActive(true);
		this.buttonCircle.GetComponent<Image>().sprite = this.lockImage;
		// The trailing $ sits in a rich-text color tag with zero alpha, so it takes up space after
		// the price but is not visible.
		this.costTextCircle.text = Economy.GetRandomUnlockPrice().ToString() + " <color=#00000000>$</color>";
		this.follow.gameObject.SetActive(false);
	}
	private IEnumerator LoadMainSceneCoroutine()
	{
		// Fades this UI and the camera, waits 0.1 s, then loads build index 1 in place of the
		// current scene.
		this.GUIFadeOut();
		UnityEngine.Camera.main.GetComponent<TouchCamera>().FadeOut();
		yield return new WaitForSeconds(0.1f);
		SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
		yield break;
	}
	public void BuyNoAds()
	{
		SoomlaStart.BuyNoAds();
	}
	public void RestorePurchases()
	{
		SoomlaStart.RestorePurchases();
	}
	public void PlayButtonTouch()
	{
		SfxManager.Instance.PlayGUITap();
	}
	public void PlayError()
	{
		SfxManager.Instance.PlayGUIError();
	}
	public void Facebook()
	{
		// The item is given before the page opens, so owning ball2 does not depend on the page
		// actually loading.
		Economy.GiveItem("ball2", 1);
		base.StartCoroutine(this.OpenFacebook());
	}
	private IEnumerator OpenFacebook()
	{
		this.mIsAppLeft = false;
		Application.OpenURL(facebookAppLink);
		yield return new WaitForSeconds(1f);
		// OnApplicationPause sets the flag whatever its argument, so any pause within that second
		// counts as the app link having opened; otherwise the web link is opened instead.
		if (this.mIsAppLeft)
		{
			this.mIsAppLeft = false;
		}
		else
		{
			Application.OpenURL(facebookLink);
		}
		yield break;
	}
	private void OnApplicationPause(bool inIsPause)
	{
		this.mIsAppLeft = true;
	}
}
