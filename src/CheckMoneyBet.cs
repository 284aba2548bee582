/*
 * Runs the race controller's money-bet check on every enable.
 */
using UnityEngine;

public class CheckMoneyBet : MonoBehaviour {

	public RaceController raceController;

	void OnEnable(){

		raceController.CheckMoneyBet();
	}
}
