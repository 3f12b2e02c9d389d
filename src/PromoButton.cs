/*
 * Animates a UI button through inspector flags: a scale-in entrance, orbiting its start position,
 * Image colour blinking, and an endless bounce, each started as a coroutine from Start. Hide
 * cancels these and shrinks the button away.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class PromoButton : MonoBehaviour
{
    public Color OutColor;
    public Color InColor;
    public bool moveIn;
    public bool rotate;
    public bool idleBounce;
    public bool blink;
    public float OrbitSpeed = 500f;

    /// <summary>
    /// Captured in Start before any coroutine moves the button, so the orbit circles its starting
    /// spot.
    /// </summary>
    private Vector3 pivotPosition;
    private float dx = 0.003f * Screen.height;

    // Use this for initialization
    void Start()
    {
        pivotPosition = transform.position;
        PromoButtonSetup();
    }
    public void Hide()
    {
        GetComponent<UnityEngine.UI.Button>().enabled = false;
        // The button is disabled first so it cannot be clicked while shrinking.
        // The idle bounce is stopped, so it does not scale the button back up.
        StopAllCoroutines();
        transform.DOKill();
        transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
    }
    private void PromoButtonSetup()
    {
        if (moveIn)
        {
            StartCoroutine(MoveIn());
        }
        if (rotate)
        {
            StartCoroutine(RotateAround());
        }
        if (blink)
        {
            StartCoroutine(ColorBlink());
        }
        if (idleBounce)
        {
            StartCoroutine(IdleBounce());
        }
    }
    private IEnumerator RotateAround()
    {
        yield return new WaitForSeconds(0.2f);
        while (true)
        {
            transform.RotateAround(
              pivotPosition,
              Vector3.forward,
              OrbitSpeed * Time.deltaTime);
            // Resetting the rotation keeps the orbit's change in position but cancels its spin, so
            // the button stays upright.
            transform.rotation = Quaternion.identity;
            yield return null;
        }
    }
    private IEnumerator MoveIn()
    {
        transform.localScale = Vector3.zero;
        // Subtracting a negative X shifts the button 5 units right.
        transform.position -= new Vector3(-5, 0, 0);
        yield return new WaitForSeconds(0.2f);
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        // Invoke calls PlayShowButton by name 0.2 s later, while the 0.5 s scale tween is still
        // running.
        Invoke("PlayShowButton", 0.2f);
    }
    public IEnumerator ColorBlink()
    {
        while (true)
        {
            ChangeColor(OutColor);
            // One cycle lasts 1.5 s: OutColor is held for 1 s and InColor for 0.5 s.
            yield return new WaitForSeconds(1);
            ChangeColor(InColor);
            yield return new WaitForSeconds(0.5f);
        }
    }
    private IEnumerator IdleBounce()
    {
        yield return new WaitForSeconds(1);
        // SetLoops(-1, Yoyo) repeats forever, taking 1 s to grow and 1 s to return.
        transform.DOScale(new Vector3(1.02f, 1.02f), 1f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);

    }
    public void PlayShowButton()
    {
        SfxManager.Instance.PlayShowButton();
    }
    private void ChangeColor(Color color)
    {
        GetComponent<UnityEngine.UI.Image>().color = color;
    }
}
