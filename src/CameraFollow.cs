/*
 * Moves the camera smoothly after the target on x and z, holding y and the starting offset, and
 * stops following on game over. It also animates a Grayscale image effect with DOTween tweens all
 * tagged "gray". Each new tween first kills that id, so only one runs at a time. FadeIn and
 * GraysScaleIn end by starting a bounce loop that runs until GrayScaleOut sets grayscaleOut,
 * blends the effect away and disables it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;

public class CameraFollow : MonoBehaviour {
    public Transform target;            // Reference to the target object.
    public float smoothTime;            // The amount of time it will take the camera to start the damping.
    public float followSpeed;

    public Vector3 startingPos;
    public Vector3 targetStartingPos;
    private Vector3 velocity;

    public Grayscale grayscaleController;
    private bool grayscaleOut;

    void Awake ()
    {
        startingPos = transform.position;
        grayscaleController.bwBlend = 1;
        FadeIn ();
    }

    void LateUpdate ()
    {
        if (GameController.Instance.Gamestate == GameStates.GameOver)
            return;
        // Damps the offset from startingPos instead of the raw position. With startingPos.x 2 and
        // camera x 5, it damps 3 toward target.x and adds the 2 back.
        float newX = Mathf.SmoothDamp (transform.position.x - startingPos.x, target.position.x, ref velocity.x, smoothTime);
        float newZ = Mathf.SmoothDamp (transform.position.z - startingPos.z, target.position.z, ref velocity.z, smoothTime);
        transform.position = startingPos + new Vector3 (newX, 0, newZ);
    }

    public void FadeOut ()
    {
        grayscaleController.rampOffset = 0;
        DOTween.Kill ("gray");
        DOTween.To (() => grayscaleController.rampOffset, x => grayscaleController.rampOffset = x, -1, .5f)
            .SetEase (Ease.OutQuad)
            .SetId ("gray");
    }

    public void FadeIn ()
    {
        StartCoroutine (FadeInCoroutine ());
    }

    public void GraysScaleIn ()
    {
        StartCoroutine (GrayScaleInEnumerator ());
    }

    public void GrayScaleOut ()
    {
        // Stops the bounce loop and any pending GrayScaleInEnumerator before the fade-out starts.
        StopAllCoroutines ();
        StartCoroutine (GrayScaleOutCoroutine ());
    }

    IEnumerator FadeInCoroutine ()
    {
        grayscaleController.rampOffset = -1;
        DOTween.Kill ("gray");
        DOTween.To (() => grayscaleController.rampOffset, x => grayscaleController.rampOffset = x, 0, .5f)
            .SetEase (Ease.OutQuad)
            .SetId ("gray");
        yield return new WaitForSeconds (.5f);
        grayscaleOut = false;
        StartCoroutine (GrayScaleBounce ());
    }

    IEnumerator GrayScaleInEnumerator ()
    {
        yield return new WaitForSeconds (1);
        grayscaleController.enabled = true;
        DOTween.Kill ("gray");
        DOTween.To (() => grayscaleController.bwBlend, x => grayscaleController.bwBlend = x, .8f, 2)
            .SetEase (Ease.InOutQuad)
            .SetId ("gray");
        // Tiles gray over the same 2 seconds as the screen blend.
        TileManager.Instance.GrayInTiles (2);
        yield return new WaitForSeconds (2);
        grayscaleOut = false;
        StartCoroutine (GrayScaleBounce ());
    }

    IEnumerator GrayScaleOutCoroutine ()
    {
        grayscaleOut = true;
        DOTween.Kill ("gray");
        yield return null;
        grayscaleController.rampOffset = 0;
        DOTween.To (() => grayscaleController.bwBlend, x => grayscaleController.bwBlend = x, 0, .6f)
            .SetEase (Ease.InOutQuad)
            .SetId ("gray");

        TileManager.Instance.GrayOutTiles (.6f);
        // Waits just past the .6-second tween so the effect turns off only after the blend reaches
        // 0.
        yield return new WaitForSeconds (.61f);
        grayscaleController.enabled = false;
    }

    IEnumerator GrayScaleBounce ()
    {
        while (!grayscaleOut)
        {
            // Each cycle eases toward a random blend between .6 and .8 for 2 to 4 seconds, then
            // back to .8 for the same time.
            float randomTime = Random.Range (2f, 4f);
            float randomValue = Random.Range (.6f, .8f);
            DOTween.Kill ("gray");
            DOTween.To (() => grayscaleController.bwBlend, x => grayscaleController.bwBlend = x, randomValue, randomTime)
                .SetEase (Ease.InOutCubic)
                .SetId ("gray");

            yield return new WaitForSeconds (randomTime);
            DOTween.Kill ("gray");
            DOTween.To (() => grayscaleController.bwBlend, x => grayscaleController.bwBlend = x, .8f, randomTime)
                .SetEase (Ease.InOutCubic)
                .SetId ("gray");
            yield return new WaitForSeconds (randomTime);
        }
    }
}
