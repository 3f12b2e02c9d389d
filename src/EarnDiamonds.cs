using UnityEngine;
using Stores;
using LORVIVIO.Economy;

public class EarnDiamonds : MonoBehaviour {

    void OnEnable ()
    {

    }

    void OnDisable ()
    {

    }

}
