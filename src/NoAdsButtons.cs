/*
 * Hides its GameObject when SoomlaStart reports that ads are off, both in Awake and after any
 * store purchase; after a purchase it also plays a sound.
 */
using UnityEngine;

public class NoAdsButtons : MonoBehaviour
{    

    void Awake()
    {
        if(!SoomlaStart.ShowAds())
        {
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        // The subscription lasts only while the object is enabled. Hiding the object runs
        // OnDisable, which removes it.
        Purchaser.OnStorePurchased += Purchaser_OnStorePurchased;
    }

    void Purchaser_OnStorePurchased(string itemID)
    {
        if (!SoomlaStart.ShowAds())
        {
            gameObject.SetActive(false);
            SfxManager.Instance.PlayUnlockBall();
        }
    }


    void OnDisable()
    {
        Purchaser.OnStorePurchased -= Purchaser_OnStorePurchased;
    }

}
