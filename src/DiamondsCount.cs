/*
 * Shows the currency balance, refreshed on enable and on each balance-change event. The
 * subscription lasts only while the label is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using LORVIVIO.Economy;

public class DiamondsCount : MonoBehaviour {
    private Text text;

    void Awake ()
    {
        text = GetComponent<Text> ();
    }

    void OnEnable ()
    {
        SetUpDiamondsCount ();
        Economy.OnCurrencyBalanceChanged += Economy_OnCurrencyBalanceChanged;
    }

    void OnDisable ()
    {
        Economy.OnCurrencyBalanceChanged -= Economy_OnCurrencyBalanceChanged;
    }

    void Economy_OnCurrencyBalanceChanged (int amount)
    {
        SetUpDiamondsCount ();
    }

    void SetUpDiamondsCount ()
    {
        text.enabled = true;
        
        // The "$" is drawn with zero alpha, so it takes space but is not seen.
        text.text = string.Format ("{0:D}<color=#00000000>$</color>", Economy.GetCurrencyBalance ());
    }
}
