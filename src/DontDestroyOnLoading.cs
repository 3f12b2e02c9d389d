/*
 * Keeps its object across loads only while loaded is false, and destroys it after a later load
 * once loaded is true. Nothing here sets loaded.
 */
using UnityEngine;

public class DontDestroyOnLoading : MonoBehaviour {
    public static bool loaded;

    void Awake ()
    {
        if (!loaded)
        {
            DontDestroyOnLoad (gameObject);
        }
    }

    void OnLevelWasLoaded (int level)
    {
        if (loaded)
        {
            Destroy (gameObject);
        }

    }
}
