/*
 * Mirrors GameController's points in a Text, refreshing on each points change and whenever the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointsText : MonoBehaviour {

    public bool pointsSuffix;

    Text text;

    void Awake()
    {
        text = GetComponent<Text>();
        // Subscribed from Awake until OnDestroy, so updates arrive even while the object is
        // inactive.
        GameController.OnPointsChanged += UpdatePoints;
    }

    void OnDestroy()
    {
        GameController.OnPointsChanged -= UpdatePoints;
    }

    void UpdatePoints()
    {
        text.text = GameController.Instance.points.ToString();
    }

    void OnEnable()
    {
        text.text = GameController.Instance.points.ToString();
    }
}
