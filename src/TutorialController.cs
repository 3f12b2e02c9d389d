/*
 * Animates a tutorial finger while the object is enabled: after a random 0.05–0.5 s it shows the
 * tap sprite for 0.2 s, then the raised sprite, and repeats.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour 
{




	public Image finger;
	public Sprite fingerUp;
	public Sprite fingerTap;

	Coroutine fingerTapCoroutine;

	void OnEnable() 
	{
		// The handle is kept so that OnDisable can stop the loop, and re-enabling starts a fresh
		// one.
		fingerTapCoroutine = StartCoroutine(FingerTap());
	}


	void OnDisable()
	{
		if(fingerTapCoroutine != null)
		{
			StopCoroutine(fingerTapCoroutine);
			fingerTapCoroutine = null;
		}
	}



	IEnumerator FingerTap()
	{
		while (true) 
		{
			yield return new WaitForSeconds(Random.Range(0.05f, 0.5f));
			
			finger.sprite = fingerTap;

			yield return new WaitForSeconds(0.2f);

			finger.sprite = fingerUp;
		}
	}
}
