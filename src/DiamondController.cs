/*
 * Diamond pickup: when a SphereController enters its trigger it awards 5 points, counts a diamond,
 * shows the points text, plays a sound and hides itself. Hide kills tweens on the diamond and
 * shadow before deactivating.
 */
using UnityEngine;
using DG.Tweening;

public class DiamondController : MonoBehaviour {
    public GameObject diamond;
    public GameObject shadow;

    void Awake ()
    {
        // Disables only this component's per-frame callbacks. The object stays active and its
        // trigger still fires.
        enabled = false;
        diamond.GetComponent<Renderer> ().material.renderQueue = 2200;
    }

    public void Show ()
    {
        gameObject.SetActive (true);
    }

    public void Hide ()
    {
        diamond.transform.DOKill ();
        shadow.transform.DOKill ();
        gameObject.SetActive (false);
    }

    void OnTriggerEnter (Collider other)
    {
        if (other.GetComponent<SphereController> () != null)
        {
            GameController.Instance.GivePoints (5);
            GameController.Instance.diamonds++;
            PointsTextController.Instance.ShowPointsTexts ();
            SfxManager.Instance.PlayDiamond ();
            Hide ();
        }
    }
}
