/*
 * Loads scene 1 asynchronously on start. Once progress passes 0.9, it starts a one-time grayscale
 * fade on the main camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;

public class LoadingController : MonoBehaviour {
    private AsyncOperation result;
    private bool fading;
	// Use this for initialization
	void Start () 
    {
        DontDestroyOnLoading.loaded = true;
        LoadMain();
	}

    private void LoadMain()
    {
        result = SceneManager.LoadSceneAsync(1);
    }
	
	// Update is called once per frame
	void Update () 
    {
        if(result.progress > 0.9f)
        {
            if(!fading)
            {
                FadeOut();
                // fading makes the fade start only once, even though Update keeps seeing progress
                // above 0.9.
                fading = true;
            }
        }
	}

    public void FadeOut()
    {
        Grayscale gr = Camera.main.GetComponent<Grayscale>();
        gr.rampOffset = 0;
        // Tweens rampOffset from 0 to -1 over 0.5 s with OutQuad. The id "gray" lets DOTween
        // address this tween.
        DOTween.To(() => { return gr.rampOffset; }, x => { gr.rampOffset = x; }, -1, 0.5f).SetEase(Ease.OutQuad).SetId("gray");
    }
}
