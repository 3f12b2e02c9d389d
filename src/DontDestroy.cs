/*
 * Keeps its object alive across scene loads.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

    void Awake ()
    {
        DontDestroyOnLoad (gameObject);
    }
}
