/*
 * Pops the start button in from zero scale, after one frame plus 0.2 s, with an OutBack overshoot.
 * Hide disables the Button so it can't be clicked again, then shrinks it away.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class StartButton : MonoBehaviour 
{
	
	void Start () 
	{
	    StartCoroutine(StartButtonCoroutine());
	}


	public void Hide()
	{
		GetComponent<UnityEngine.UI.Button>().enabled = false;

		transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
	}


    IEnumerator StartButtonCoroutine()
    {
    	transform.localScale = Vector3.zero;

    	yield return null;
    	yield return new WaitForSeconds(0.2f);

		transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }


}
