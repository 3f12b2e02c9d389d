/*
 * Shows floating score texts from a fixed pool of GameObjects, used round-robin. Each
 * ShowPointsTexts call takes the next object, stops any move still running on it and starts a
 * coroutine. That coroutine places the object at 10% of screen height, fades its texts in, tweens
 * it up to 20% over 1 s and fades it out from 0.75 s, then parks it far below. The first instance
 * becomes Instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class PointsTextController : MonoBehaviour {

    public GameObject[] textObjects;
    /// <summary>
    /// Starts at -1 so the first call uses index 0. With three objects, calls go 0, 1, 2, 0.
    /// </summary>
    private int currentText = -1;
    public static PointsTextController Instance { get; private set; }

    private float height;
    private Coroutine[] moves;

    void Awake()
    {
        // A second instance destroys its GameObject and leaves the first as the Instance.
        if (Instance != null && Instance != this) 
        {
            Destroy(gameObject);
        }
        else
            Instance = this;

        // Rise target, fixed at Awake as 20% of screen height; 1920 pixels gives 384.
        height = Screen.height * 0.2f;
        // One running-coroutine slot per text object, sharing its index.
        moves = new Coroutine[textObjects.Length];
        SetupTexts();
    }

    public void ShowPointsTexts()
    {
        currentText++;
        if (currentText >= textObjects.Length)
        {
            currentText = 0;
        }
        // A text still moving from its last use has that move stopped, so it cannot fade or park
        // the new one.
        if (moves[currentText] != null)
            StopCoroutine(moves[currentText]);
        moves[currentText] = StartCoroutine(PointsTextMove(textObjects[currentText]));
    }

    IEnumerator PointsTextMove(GameObject textObject)
    {
        // Kills any tween still on this transform, so the new move starts from the reset position.
        textObject.transform.DOKill();
        textObject.transform.localPosition = new Vector3(0, Screen.height * 0.1f, 0);
        foreach(Text txt in textObject.GetComponentsInChildren<Text>())
        {
            txt.CrossFadeAlpha(0, 0, false);
            txt.CrossFadeAlpha(1, 0.5f, false);
        }

        foreach (Text txt in textObject.GetComponentsInChildren<Text>())
        {
            txt.CrossFadeAlpha(0, 0, false);
            txt.CrossFadeAlpha(1, 0.5f, false);
        }

        textObject.transform.DOLocalMoveY(height, 1f).SetEase(Ease.InOutQuad);
        yield return new WaitForSeconds(0.75f);

        foreach (Text txt in textObject.GetComponentsInChildren<Text>())
        {
            txt.CrossFadeAlpha(0, 0.5f, false);
        }

        foreach (Text txt in textObject.GetComponentsInChildren<Text>())
        {
            txt.CrossFadeAlpha(0, 0.5f, false);
        }

        yield return new WaitForSeconds(0.5f);

        // Parks the object at -2 screen heights, out of view, until it is reused.
        textObject.transform.localPosition = new Vector3(0, Screen.height * -2, 0);
    }

    private void SetupTexts()
    {
        foreach(GameObject go in textObjects)
        {
            // Objects stay active and are hidden only by their position.
            go.gameObject.SetActive(true);
            go.transform.localPosition = new Vector3(0, Screen.height * -2, 0);
        }
    }
}
