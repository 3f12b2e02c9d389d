/*
 * Startup scene script. It sets the frame rate target, starts Android game-services sign-in and
 * requests the promotion when ads are on. It then preloads scene 1 and activates it after at least
 * 2 seconds. The object survives the scene change, so its loading coroutine keeps running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class IntroController : MonoBehaviour
{
    private AsyncOperation async;
    void Start()
    {
        SetQualitySettings();

        GameServicesHeleper.AuthenticateAndroid();

        if (Purchaser.Instance.ShowAds())
            TelbetorPromo.RequestTelbetorPromo();

        DontDestroyOnLoad(gameObject);
        StartCoroutine(LoadLoad());
    }

    IEnumerator LoadLoad()
    {
        async = SceneManager.LoadSceneAsync(1);
        // While activation is held back, Unity halts progress at 0.9, so passing the 0.8 check
        // means loading has finished. It is polled every 0.2 s after the 2 s wait.
        async.allowSceneActivation = false;
        yield return null;
        bool loaded = false;
        yield return new WaitForSeconds(2);
        while(!loaded)
        {
            yield return new WaitForSeconds(0.2f);
            if (async.progress > 0.8f)
            {
                LoadMainScene();
                loaded = true;
            }
        }
    }

    private void LoadMainScene()
    {
        async.allowSceneActivation = true;
    }
    private void SetQualitySettings()
    {
        Application.targetFrameRate = 0;
    }
}
