/*
 * Plays one-shot game and interface sounds, each with its own Inspector-set clip, volume and
 * pitch. Every Play method passes its settings to PlayClip, which takes the next AudioSource from
 * AudioSourcePoolManager. PlayClip does nothing while AudioManager.soundMuted is set.
 */
using UnityEngine;

public class SfxManager : MonoBehaviour {

	//awake
	public static SfxManager Instance { get; private set; }
	/// <summary>
	/// The first instance wins; the return stops a duplicate from overwriting Instance before it is
	/// destroyed.
	/// </summary>
	private void Awake()
	{
		//singleton
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}


	public AudioClip ballMoveClip;
	public AudioClip fallClip;
	public AudioClip diamondClip;
	public AudioClip unlockBallClip;
	public AudioClip ballSwitchClip;
	public AudioClip guiTouchClip;
	public AudioClip guiErrorClip;
	public AudioClip guiShowButtonClip;

	/// <summary>
	/// Inspector sliders limited to 0 to 2, where 1 leaves the clip unchanged.
	/// </summary>
	[Range(0f, 2f)]
	public float ballMoveVolume = 1f;
	[Range(0f, 2f)]
	public float ballMovePitch = 1f;

	[Range(0f, 2f)]
	public float fallVolume = 1f;
	[Range(0f, 2f)]
	public float fallPitch = 1f;


	[Range(0f, 2f)]
	public float diamondVolume = 1f;
	[Range(0f, 2f)]
	public float diamondPitch = 1f;

	[Range(0f, 2f)]
	public float unlockBallVolume = 1f;
	[Range(0f, 2f)]
	public float unlockBallPitch = 1f;

	[Range(0f, 2f)]
	public float ballSwitchVolume = 1f;
	[Range(0f, 2f)]
	public float ballSwitchPitch = 1f;

	[Range(0f, 2f)]
	public float guiTouchVolume = 1f;
	[Range(0f, 2f)]
	public float guiTouchPitch = 1f;


	[Range(0f, 2f)]
	public float guiErrorVolume = 1f;
	[Range(0f, 2f)]
	public float guiErrorPitch = 1f;


	[Range(0f, 2f)]
	public float guiShowButtonVolume = 1f;
	[Range(0f, 2f)]
	public float guiShowButtonPitch = 1f;



	private AudioSource currentAudioSource;
	private AudioSource footStepsAudioSource;


	public void PlayMove()
	{
		// Uses a random pitch within 5% of normal, for example 0.97, so repeated moves do not
		// sound identical.
		PlayClip (ballMoveClip, ballMoveVolume, UnityEngine.Random.Range(0.95f, 1.05f));
	}

	public void PlayFall()
	{
		PlayClip (fallClip, fallVolume, fallPitch);
	}

	public void PlayDiamond()
	{
		PlayClip (diamondClip, diamondVolume, diamondPitch);
	}

	public void PlayBallSwitch()
	{
		PlayClip (ballSwitchClip, ballSwitchVolume, ballSwitchPitch);
	}

	public void PlayUnlockBall()
	{
		PlayClip (unlockBallClip, unlockBallVolume, unlockBallPitch);
	}

	public void PlayGUITap()
	{
		PlayClip (guiTouchClip, guiTouchVolume, guiTouchPitch);
	}

	public void PlayGUIError()
	{
		PlayClip (guiErrorClip, guiErrorVolume, guiErrorPitch);
	}

	public void PlayShowButton()
	{
		PlayClip (guiShowButtonClip, guiShowButtonVolume, guiShowButtonPitch);
	}


	/// <summary>
	/// Sets volume, pitch and clip on every play, so no setting is left over from the source's
	/// previous use; currentAudioSource only holds the source used last.
	/// </summary>
	private void PlayClip(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		if (AudioManager.soundMuted)
			return;

		currentAudioSource = AudioSourcePoolManager.Instance.Next();

		currentAudioSource.volume = volume;
		currentAudioSource.pitch = pitch;
		currentAudioSource.clip = clip;
		currentAudioSource.Play ();
	}
}
