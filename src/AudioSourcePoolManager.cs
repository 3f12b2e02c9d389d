/*
 * Keeps 20 AudioSources on child objects created in Awake and hands them out round-robin through
 * Next. The index is raised before use, so the first call returns source 1, and source 0 comes
 * back on the twentieth call.
 */
using UnityEngine;

public class AudioSourcePoolManager : MonoBehaviour {

    private const int audioSourceAmount = 20;
    public static AudioSourcePoolManager Instance { get; private set; }

    private AudioSource[] audioSources = new AudioSource[audioSourceAmount];

    int currentAudioSource = 0;

    void Awake ()
    {
        if (Instance != null && Instance != this)
        {
            Destroy (gameObject);
        }
        else
            Instance = this;
        // Runs even on a duplicate that is being destroyed.
        StartPool ();
    }

    void StartPool ()
    {
        for (int i = 0; i < audioSourceAmount; i++)
        {
            GameObject go = new GameObject ("audio pool " + i);
            go.transform.SetParent (transform);
            audioSources[i] = go.AddComponent<AudioSource> ();
        }
    }

    public AudioSource Next ()
    {
        currentAudioSource++;
        if (currentAudioSource >= audioSourceAmount)
        {
            currentAudioSource = 0;
        }

        return audioSources[currentAudioSource];
    }

}
