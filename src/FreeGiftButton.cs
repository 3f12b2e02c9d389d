/*
 * Counts down each second to the next free diamond gift, showing mm:ss or a localized "Free!"
 * label. Collecting after that time schedules the next gift, credits diamondsAmount, shows a
 * message via GuiController and hides the button.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FreeGiftButton : MonoBehaviour {

	public Text text;
	private int diamondsAmount = 75;


	#region MonoBehaviour
	
	void OnEnable () {
		TimerTextSetUp();
		// Unity stops this coroutine when the GameObject is deactivated, so each re-enable starts
		// one fresh timer.
		StartCoroutine(Timer());
	}
	
	#endregion

	#region coroutines

	private IEnumerator Timer() {
		while (true) {
			TimerTextSetUp();
			yield return new WaitForSeconds(1);
		}
	}

	#endregion
	
	#region public control

	public void CollectGift() {
		
		// Time still remaining: play the error sound and grant nothing.
		if ((SoomlaStart.NextGiftTime()-DateTime.Now).TotalMilliseconds>0) {
            SfxManager.Instance.PlayGUIError();
			return;
		}

        SoomlaStart.SetUpNextGift();

        SfxManager.Instance.PlayUnlockBall();
		SoomlaStart.AddDiamonds(diamondsAmount);
        // The message runs on the GuiController, so deactivating this GameObject stops only the
        // timer.
        GuiController gui = FindObjectOfType<GuiController>();
        gui.StartCoroutine(gui.ShowMessage(string.Format("+{0} {1}", diamondsAmount, SoomlaStart.languageManager.GetTextValue("XDiamonds").ToUpper())));

        if (GetComponent<PromoButton>() != null)
            GetComponent<PromoButton>().Hide();
        else
            gameObject.SetActive(false);
	}
	
	#endregion

	#region setup

	private void TimerTextSetUp() {
		TimeSpan dif = SoomlaStart.NextGiftTime()-DateTime.Now;
		if (dif.TotalMilliseconds>0) {
			// Minutes ignores hours, so 1h 5m 3s remaining shows 05:03.
			text.text = string.Format("{0:00}:{1:00}", dif.Minutes, dif.Seconds);
		} else {
			text.text = SoomlaStart.languageManager.GetTextValue("Free!").ToUpper();
		}
	}

	#endregion
}
