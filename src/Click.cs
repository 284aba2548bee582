/*
 * Logs a debug message whenever the object gets an OnClick message.
 */
using UnityEngine;

public class Click : MonoBehaviour {

	void OnClick(){
		Debug.Log("on click");
	}
}
