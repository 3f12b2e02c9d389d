/*
 * A toggle button that flips either the sound mute or the music mute in AudioManager, chosen by
 * isMusic. It swaps its image between the on and off sprites to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour {


	public bool isMusic;
	public Image image;
	public Sprite soundON;
	public Sprite soundOFF;

	// Use this for initialization
	void Start () {
		if (isMusic) {
			ShowSpriteMusic ();
		} else {
			ShowSpriteSound ();
		}

	}



	/// <summary>
	/// Toggles first and then reads the new state back, so the sprite matches AudioManager.
	/// </summary>
	public void SwitchSound(){
		AudioManager.instance.MuteSound (!AudioManager.instance.IsSoundMuted ());
		ShowSpriteSound ();
	}

	public void SwitchMusic(){
		AudioManager.instance.MuteMusic (!AudioManager.instance.IsMusicMuted ());
		ShowSpriteMusic ();
	}

	private void ShowSpriteSound(){
		image.sprite = AudioManager.instance.IsSoundMuted () ? soundOFF : soundON;
	}

	private void ShowSpriteMusic(){
		image.sprite = AudioManager.instance.IsMusicMuted () ? soundOFF : soundON;
	}
}
