/*
 * Displays unlocked versus total balls from Economy as text such as "3/10", refreshing while
 * enabled whenever an item balance changes.
 */
using UnityEngine;
using UnityEngine.UI;
using LORVIVIO.Economy;

public class BallsCount : MonoBehaviour {
	
	public Text text;
	
	#region MonoBehaviour
	
	void OnEnable () {
		SetUp();
        Economy.OnItemBalanceChanged += HandleItemBalanceChanged;
	}

    void OnDisable()
    {
        Economy.OnItemBalanceChanged -= HandleItemBalanceChanged;
    }
	
	#endregion

	#region setup
	
	private void SetUp() {
        text.text = Economy.UnlockedBallsCount() + "/" + Economy.AllBallsCount();
	}
	
	#endregion

	#region handlers

	/// <summary>
	/// Any item's change triggers a full recount; itemID and amount are ignored.
	/// </summary>
	private void HandleItemBalanceChanged(string itemID, int amount)
	{
		SetUp();
	}

    #endregion
}
