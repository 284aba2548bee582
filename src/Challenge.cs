/*
 * Shows one ladder entry in one of three states by activating exactly one of the locked, defeated
 * and current objects; Current also fills the reward label from the linked button's config and
 * hides the countdown. StartTimer greys out and disables the button, and SetChallengeEnabled,
 * passed to the timer as its callback, restores it.
 */
using UnityEngine;
using System;

public class Challenge : MonoBehaviour {

	public GameObject locked;
	public GameObject defeated;
	public GameObject current;
	public GameObject button;
	public ChallengeButton race;
	public GameObject time;
	public Midelio.Timer timer;
	public int hoursToWait;
	Action toDo;

	public void Locked () {
		locked.SetActive(true);
		defeated.SetActive(false);
		current.SetActive(false);
	}

	public void Defeated(){
		locked.SetActive(false);
		defeated.SetActive(true);
		current.SetActive(false);
	}

	public void Current(){
		locked.SetActive(false);
		defeated.SetActive(false);
		current.SetActive(true);
		reward.text=race.Config.barReward.ToString();
		time.SetActive(false);
	}

	public void StartTimer(DateTime start){
		toDo=new Action(SetChallengeEnabled);
		// With hoursToWait of 3 the wait is 3:00:00, counted from the given start.
		TimeSpan timeToWait=new TimeSpan(hoursToWait,0,0);
		time.SetActive(true);
		button.GetComponent<UI2DSprite>().alpha=0.5f;
		button.GetComponent<Collider>().enabled=false;
		timer.StartTimer(timeToWait,toDo,start);

	}
	public UILabel reward;

	public void SetChallengeEnabled(){
		time.SetActive(false);
		button.GetComponent<UI2DSprite>().alpha=1f;
		button.GetComponent<Collider>().enabled=true;
	}
}
