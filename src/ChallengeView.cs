using UnityEngine;

public class ChallengeView : MonoBehaviour {

	public GameObject offset;

	void Start(){
		if (PlayerPrefs.GetInt ("challengeRace") > 0) {
			// With challengeRace 3, the list slides from y=360 to y=540 over two seconds.
			offset.transform.localPosition=new Vector3(0, (PlayerPrefs.GetInt ("challengeRace")-1) *180, 0);
			TweenPosition.Begin(offset,2,new Vector3(0, (PlayerPrefs.GetInt ("challengeRace")) * 180, 0));
			
			
		}
	}
}
