/*
 * Its enable and disable handlers are empty, so the component has no effect itself.
 */
using UnityEngine;
using LORVIVIO.Economy;

public class EarnDiamonds : MonoBehaviour {

    void OnEnable ()
    {

    }

    void OnDisable ()
    {

    }

}
