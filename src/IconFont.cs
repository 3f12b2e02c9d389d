/*
 * Writes a fixed one-character icon string into its Text on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconFont : MonoBehaviour
{
    Text text;

    void Start()
    {
        text = GetComponent<Text>();
        text.text = "\ue601";
    }

    void Update()
    {

    }
}
