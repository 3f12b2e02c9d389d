/*
 * Shows the localized "Best" label and best score each time it is enabled, and hides the text when
 * the best score is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScore : MonoBehaviour {
    private Text text;

    void Awake ()
    {
        text = GetComponent<Text> ();
    }

    void OnEnable ()
    {
        if (SoomlaStart.GetBestScore () <= 0)
        {
            text.enabled = false;
            return;
        }
        else
            text.enabled = true;
        text.text = string.Format ("{0} {1:D}", SoomlaStart.languageManager.GetTextValue ("Best").ToUpper (), SoomlaStart.GetBestScore ());
    }
}
