/*
 * Drives the ball shop scene. On load it either starts a random unlock or centres the camera on
 * the tile of the current skin. As tiles pass through its trigger, it enlarges the one inside and
 * passes its ball id to GUIBallsSelect. Tile animations use DOTween, and running tweens are killed
 * before each new one so enter and exit tweens never run together.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using LORVIVIO.Economy;

public class ShopSelector : MonoBehaviour {

	
	//awake
	private void Awake()
	{
		// Without the audio manager, the scene reloads scene 0 and returns, so nothing below runs
		// in that state.
		if (AudioManager.instance == null) {
			//scena odpalona ze za≈Çadowaniem bilonow
			//  przenaleze na scene startowa

			//reload scene
			UnityEngine.SceneManagement.SceneManager.LoadScene (0);

			return;
		}


		string cs = SoomlaStart.GetCurrentSkinID ();

		// The flag is cleared before unlocking, so a later load of this scene does not unlock
		// again.
		if (SoomlaStart.randomUnlock && Economy.CanRandomUnlock()) {
			//wywolano z losowym odblokowaniem (skin1 button in load scene)
			SoomlaStart.randomUnlock = false;
			FindObjectOfType<GUIBallsSelect> ().UnlockRandomBall ();

		} else {
			
			TileShop[] tss = FindObjectsOfType<TileShop>();

			foreach (TileShop tout in tss) {
				if (tout.ballID == cs) {
					// Duration 0 moves the camera at once onto the current ball's tile.
					ShortcutExtensions.DOMoveX (Camera.main.transform, tout.transform.position.x, 0f);
				}
			}
		}
	}


	IEnumerator RandomUnlock()
	{
		string randomBallID = Economy.GetRandomUnlockBall ();


		TileShop[] tss = FindObjectsOfType<TileShop>();

		foreach (TileShop ts in tss) {
			if (ts.ballID == randomBallID) {
				ShortcutExtensions.DOMoveX (Camera.main.transform, ts.transform.position.x, 1f);
			}
		}

		// Waits as long as the 1 s camera move, so the purchase happens once the tile is in view;
		// Economy.Buy charges the ball's listed cost and does nothing if the balance is short.
		yield return new WaitForSeconds (1f);

		Economy.Buy (randomBallID);
	}



	public TileShop activeTileShop;

	void OnTriggerEnter(Collider other){
		if (other.GetComponent<TileShop> () != null) {
			TileShop ts = other.GetComponent<TileShop> ();

			// Killing first stops a half-finished exit tween from fighting this one; child 0 moves
			// to z -2 and y -0.8 and doubles in scale over 0.2 s.
			ts.transform.GetChild (0).DOKill ();
			ts.transform.GetChild (0).DOLocalMoveZ (-2f, 0.2f).SetEase(Ease.OutBack);
			ts.transform.GetChild (0).DOLocalMoveY (-0.8f, 0.2f).SetEase(Ease.OutBack);
			ts.transform.GetChild (0).DOScale (new Vector3 (2f, 2f, 2f), 0.2f).SetEase(Ease.OutBack);
			activeTileShop = ts;

			FindObjectOfType<GUIBallsSelect> ().ButtonBallSetupCircle (ts.ballID);
			SfxManager.Instance.PlayBallSwitch ();
		}

	}
	void OnTriggerExit(Collider other){
		if (other.GetComponent<TileShop> () != null) {
			TileShop ts = other.GetComponent<TileShop> ();

			ts.transform.GetChild (0).DOKill ();
			// Returns child 0 to z 0, y -1 and scale 1, in half the time of the entry tween.
			ts.transform.GetChild (0).DOLocalMoveZ (-0f, 0.1f).SetEase(Ease.OutBack);
			ts.transform.GetChild (0).DOLocalMoveY (-1f, 0.1f).SetEase(Ease.OutBack);
			ts.transform.GetChild (0).DOScale (new Vector3 (1f, 1f, 1f), 0.1f).SetEase(Ease.OutBack);
		}

	}
}
