/*
 * Shows whether the ball in ballID is owned by tinting the tile and setting the sphere's
 * grayscale. It runs on Awake and again on every Economy item balance change, for any item ID,
 * while enabled.
 */
using UnityEngine;
using System.Collections;
using LORVIVIO.Economy;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;


public class TileShop : MonoBehaviour 
{

	public Color ownedColor;
	public Color notOwnedColor;


	public string ballID;


	public bool owned;
	/// <summary>
	/// lastOwned and setUp together detect a change from not owned to owned after the first setup.
	/// </summary>
	bool lastOwned;
	bool setUp;


	public GameObject tile;
	public GameObject sphere;





	void Awake()
	{
		// setUp starts false, so an item already owned at Awake is drawn owned at once instead of
		// animating.
		setUp = false;
		lastOwned = false;

		SetUpTileShop();
	}


	void OnEnable()
	{
		Economy.OnItemBalanceChanged += Economy_OnItemBalanceChanged;
	}

	void Economy_OnItemBalanceChanged(string itemID, int amount)
	{
		SetUpTileShop();
	}


	void OnDisable()
	{
		Economy.OnItemBalanceChanged -= Economy_OnItemBalanceChanged;
	}


	// helpers ----------------------------------------------
	void SetUpTileShop()
	{
		// A balance of 0 or less counts as not owned.
		owned = (Economy.GetItemBalance(ballID) > 0)? true : false;

		
		if(!owned)
		{
			tile.GetComponent<Renderer>().material.SetColor("_MainColor", notOwnedColor);
			sphere.GetComponent<Renderer>().material.SetFloat("_Grayscale", 1.0f);
		}
		else if(setUp && !lastOwned)
		{
			float grayscale = 1.0f;
			
			// DOTween reads the getter once at the start, so the local grayscale only gives the
			// starting value 1; DOTweenGrayscaleSetter writes each step to the sphere.
			DOTween.To(()=> grayscale, DOTweenGrayscaleSetter, 0.0f, 1.0f).SetEase(Ease.InOutQuad);
			DOTween.To(()=> tile.GetComponent<Renderer>().material.GetColor("_MainColor"), (Color pNewValue)=> 
			           {
				tile.GetComponent<Renderer>().material.SetColor("_MainColor", pNewValue);
			},ownedColor, 1f).SetEase(Ease.InOutQuad);

			SfxManager.Instance.PlayUnlockBall();
		}
		else
		{
			tile.GetComponent<Renderer>().material.SetColor("_MainColor", ownedColor);
			sphere.GetComponent<Renderer>().material.SetFloat("_Grayscale", 0.0f);
		}
		

		// Recorded after the branch so that the next call compares against this one's result.
		setUp = true;
		lastOwned = owned;
	}


	void DOTweenGrayscaleSetter(float x)
	{
		sphere.GetComponent<Renderer>().material.SetFloat("_Grayscale", x);
	}



	IEnumerator GrayScaleOffCoroutine()
	{
		float grayscale = 0.0f;

		float t = 0.0f;

		while(grayscale >= 1.0f)
		{
			grayscale = Mathf.Lerp(0.0f, 1.0f, t);
			t += Time.deltaTime/1.0f;

			tile.GetComponent<Renderer>().material.SetFloat("_Grayscale", grayscale);
			sphere.GetComponent<Renderer>().material.SetFloat("_Grayscale", grayscale);

			yield return null;
		}
	}
}
