using UnityEngine;
using System;

public class ChallengeView : MonoBehaviour {

	public GameObject offset;
	/// <summary>
	/// The ladder in order: challenge i is the one with LevelNumber i.
	/// </summary>
	public Challenge[] challenges;

	void Start(){
		// The ones before challengeRace are defeated and the ones after it locked. After a lost try,
		// StartedTime holds its time, and the current one waits from then.
		int currentChallenge = PlayerPrefs.GetInt ("challengeRace");
		for (int i = 0; i < challenges.Length; i++) {
			if (i < currentChallenge) {
				challenges[i].Defeated();
			} else if (i > currentChallenge) {
				challenges[i].Locked();
			} else {
				challenges[i].Current();
				if (PlayerPrefs.GetString ("StartedTime") != string.Empty) {
					challenges[i].StartTimer(DateTime.Parse(PlayerPrefs.GetString ("StartedTime")));
				}
			}
		}
		if (PlayerPrefs.GetInt ("challengeRace") > 0) {
			// With challengeRace 3, the list slides from y=360 to y=540 over two seconds.
			offset.transform.localPosition=new Vector3(0, (PlayerPrefs.GetInt ("challengeRace")-1) *180, 0);
			TweenPosition.Begin(offset,2,new Vector3(0, (PlayerPrefs.GetInt ("challengeRace")) * 180, 0));
			
			
		}
	}
}
