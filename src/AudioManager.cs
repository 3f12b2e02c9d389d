/*
 * Single music player that fades the main theme in and out with DOTween and stores the music and
 * sound mute choices in PlayerPrefs, mirrored in static flags. Awake restores both mute states,
 * Start assigns the clip, PlayMusic fades in to musicVolume, and StopMusic starts a fade-out that
 * either drops to backgroundVolume and keeps playing or fades to zero and stops.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class AudioManager : MonoBehaviour {
    public static AudioManager instance = null;


    public AudioClip mainThemeMusic;
    [Range (0, 2)] public float musicVolume;
    public float musicFadeInTime;
    public float musicFadeOutTime;

    public bool runInBackground;
    [Range (0, 1)] public float backgroundVolume;

    private AudioSource musicAudioSource;
    private Coroutine fadeOutMusic;
    public AudioSource ambienceAudioSource;

    private const string musicmutedKey = "musicmuted";
    private const string soundmutedKey = "soundmuted";

    public static bool soundMuted, musicMuted;

    void Awake ()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        if (instance != this)
        {
            // Destroy takes effect at the end of the frame, so the duplicate still runs the rest
            // of Awake and reapplies the saved mute states.
            Destroy (gameObject);
        }
        musicAudioSource = GetComponent<AudioSource> ();
        // Starting silent makes the first PlayMusic a fade-in from zero.
        musicAudioSource.volume = 0;
        MuteSound (IsSoundMuted ());
        MuteMusic (IsMusicMuted ());
    }

    void Start ()
    {
        musicAudioSource.clip = mainThemeMusic;

    }

    public void PlayMusic ()
    {
        if (musicMuted)
        {
            musicAudioSource.volume = 0;
            ambienceAudioSource.volume = 0;
            return;
        }
        if (fadeOutMusic != null)
            StopCoroutine (fadeOutMusic);
        musicAudioSource.DOFade (musicVolume, musicFadeInTime);
        if (musicAudioSource.isPlaying == false)
            musicAudioSource.Play ();
    }

    public void StopMusic ()
    {
        if (musicMuted)
        {
            musicAudioSource.volume = 0;
            ambienceAudioSource.volume = 0;
            return;
        }
        fadeOutMusic = StartCoroutine (FadeOutMusic ());
    }

    IEnumerator FadeOutMusic ()
    {
        if (runInBackground)
        {
            musicAudioSource.DOFade (backgroundVolume, musicFadeOutTime);
            yield return new WaitForSeconds (musicFadeOutTime);
        }
        else
        {
            musicAudioSource.DOFade (0, musicFadeOutTime);
            yield return new WaitForSeconds (musicFadeOutTime);
            musicAudioSource.Stop ();
        }
        if (musicMuted)
        {
            musicAudioSource.volume = 0;
            ambienceAudioSource.volume = 0;
        }
    }

    #region MuteAll
    public void MuteSound(bool value)
    {
        PlayerPrefs.SetInt(soundmutedKey, value ? 1 : 0);
        soundMuted = IsSoundMuted();
    }

    public bool IsSoundMuted()
    {
        // GetInt gives 0 for a missing key, so sound defaults to unmuted.
        return PlayerPrefs.GetInt(soundmutedKey) > 0 ? true : false;
    }

    public void MuteMusic(bool value)
    {
        PlayerPrefs.SetInt(musicmutedKey, value ? 1 : 0);
        musicMuted = IsMusicMuted();
        if(musicMuted)
        {
            // StopAllCoroutines also cancels any fade-out in progress, so the later pause or
            // unpause stands.
            StopAllCoroutines();
            musicAudioSource.Pause();
            ambienceAudioSource.volume = 0;
        }
        else
        {
            StopAllCoroutines();
            musicAudioSource.UnPause();
            // Ambience returns to the fixed .15 level, not to any earlier value.
            ambienceAudioSource.volume = .15f;
        }
    }

    public bool IsMusicMuted()
    {
        return PlayerPrefs.GetInt(musicmutedKey) > 0 ? true : false;
    }
    #endregion
}
