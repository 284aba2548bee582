using UnityEngine;

public class ExtraCarCollisionDetector : MonoBehaviour {

	public GameObject detector;
	BigbootCarAI ai;

	// Use this for initialization
	void Start () {
		ai=GetComponent<BigbootCarAI>();
	
	}
	
	// Update is called once per frame
	void Update () {
	RaycastHit hit;

	Ray ray = new Ray(detector.transform.position, Vector3.forward);
	
	// Any hit within 50 units along world forward triggers braking. Break is called only while not
	// already braking.
	if (Physics.Raycast(ray,out hit, 50))
		{
			if(!ai.breaking)
			{ai.Break();}

		}
	
	}
}
