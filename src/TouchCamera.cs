/*
 * Drags the camera along x with one finger and snaps it to the active shop tile when that touch
 * ends. It also drives a Grayscale image effect: rampOffset for fades and bwBlend for colour
 * strength. All of these tweens share the id "gray", so starting one kills whatever is running.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;

public class TouchCamera : MonoBehaviour 
{
	Vector2 oldTouchVector;
	float oldTouchDistance;


	/// <summary>
	/// Slot 0 holds the last single-touch position, and null means no drag is in progress.
	/// </summary>
	Vector2?[] oldTouchPositions = {
		null,
		null
	};

	public Grayscale grayscaleController;

	bool grayscaleOut;



	void Awake()
	{
		// Starts fully black and white; FadeInCoroutine later eases bwBlend down to 0.32.
		grayscaleController.bwBlend = 1.0f;

		FadeIn();
	}



	void Update()
	{
		if(Input.touchCount == 0)
		{
			// Clears the stored touches so the next touch starts a new drag rather than jumping by
			// the gap.
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;
		}
		else if(Input.touchCount == 1)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				// The snap target is the x position of ShopSelector.activeTileShop in this
				// object's children.
				SnapToX(base.GetComponentInChildren<ShopSelector>().activeTileShop.transform.position.x);
			}
			else if(oldTouchPositions[0] == null || oldTouchPositions[1] != null)
			{
				// The first frame of a drag only records the position, and movement starts on the
				// next frame.
				oldTouchPositions[0] = Input.GetTouch(0).position;
				oldTouchPositions[1] = null;
			}
			else
			{
				// Stops any snap tween so it does not fight the finger.
				transform.DOKill();

				Vector2 newTouchPosition = Input.GetTouch(0).position;


				float xDif = newTouchPosition.x - oldTouchPositions[0].Value.x;
				// World units per screen pixel, times 4. For example, with size 5 and width 1000
				// this is 0.02, so a 50-pixel drag moves the camera 1 unit.
				float ortho = GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelWidth * 4;

				// The move is negated so that the view follows the finger: dragging right moves
				// the camera left.
				transform.Translate(-(xDif * ortho),0,0);
				

				oldTouchPositions[0] = newTouchPosition;
			}

		}
	}


	public void SnapToX(float x)
	{
		transform.DOMoveX(x, 0.1f).SetEase(Ease.InOutQuad);
	}


	public void FadeOut()
	{
		// Fades rampOffset from 0 to -1 over 0.5 s.
		grayscaleController.rampOffset = 0;

		DOTween.Kill("gray");
		DOTween.To(()=> grayscaleController.rampOffset,(float x)=>{
			grayscaleController.rampOffset = x;
		}, -1.0f, 0.5f).SetEase(Ease.OutQuad).SetId("gray");
	}

	public void FadeIn()
	{
		StartCoroutine(FadeInCoroutine());
	}


	public void GraysScaleIn()
	{
		StartCoroutine(GrayScaleInEnumerator());
	}


	public void GrayScaleOut()
	{
		StartCoroutine(GrayScaleOutCoroutine());
	}


	IEnumerator FadeInCoroutine()
	{
		grayscaleController.rampOffset = -1;
		


		DOTween.Kill("gray");
		DOTween.To(()=> grayscaleController.rampOffset,(float x)=>{
			grayscaleController.rampOffset = x;
		}, 0.0f, 0.5f).SetEase(Ease.OutQuad).SetId("gray");

		// Waits for the 0.5 s fade to finish before starting the bwBlend tween, which kills the
		// "gray" fade.
		yield return new WaitForSeconds(0.5f);

		grayscaleOut = false;
		StartCoroutine(GrayScaleOutCoroutine());
	}


	IEnumerator GrayScaleInEnumerator()
	{
		// bwBlend starts moving toward 0.8, over 5 s, only after a 3 s delay.
		yield return new WaitForSeconds(3.0f);

		DOTween.Kill("gray");
		DOTween.Kill("gray");
		DOTween.To(()=> grayscaleController.bwBlend,(float x)=>{
			grayscaleController.bwBlend = x;
		}, 0.8f, 5f).SetEase(Ease.InOutQuad).SetId("gray");

		yield return new WaitForSeconds(3.0f);
	}


	IEnumerator GrayScaleOutCoroutine()
	{
		grayscaleOut = true;

		// Cancels the other coroutines on this behaviour, for example a pending
		// GrayScaleInEnumerator, so that none of them replaces the 0.32 tween later.
		StopAllCoroutines();

		DOTween.Kill("gray");
		DOTween.To(()=> grayscaleController.bwBlend,(float x)=>{
			grayscaleController.bwBlend = x;
		}, 0.32f, 1f).SetEase(Ease.InOutQuad).SetId("gray");

		yield return new WaitForSeconds(2.0f);
	}



	IEnumerator GrayScaleBounce()
	{
		// Loops until grayscaleOut is set. Each pass eases bwBlend to a random 0.6–0.8 and then
		// back to 0.8, each leg taking the same random 2–4 s.
		while(!grayscaleOut)
		{
			float randomTime = UnityEngine.Random.Range(2.0f,4.0f);
			float randomValue = UnityEngine.Random.Range(0.6f, 0.8f);


			DOTween.Kill("gray");
			DOTween.To(()=> grayscaleController.bwBlend,(float x)=>{
				grayscaleController.bwBlend = x;
			}, randomValue, randomTime).SetEase(Ease.InOutCubic).SetId("gray");
			
			yield return new WaitForSeconds(randomTime);


			DOTween.Kill("gray");
			DOTween.To(()=> grayscaleController.bwBlend,(float x)=>{
				grayscaleController.bwBlend = x;
			}, 0.8f, randomTime).SetEase(Ease.InOutCubic).SetId("gray");
			
			yield return new WaitForSeconds(randomTime);
		}
	}
}
