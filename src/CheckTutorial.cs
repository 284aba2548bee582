/*
 * Rechecks the tutorial on enable or on click when this object's stage matches, optionally passing
 * the stage first on click.
 */
using UnityEngine;

public class CheckTutorial : MonoBehaviour {

	public int stage;
	void OnEnable(){
		// This path compares against the stored PlayerPrefs stage, while the click path reads the
		// controller's own field.
		if (CheckOnEnable && PlayerPrefs.GetInt("tutorialStage")==stage) {
			Midelio.Singleton<TutorialController>.Instance.CheckStage();

			
		}

	}
	public bool passStage;
	public bool CheckOnEnable;
	public bool CheckOnClick;
	void OnClick(){
		if (CheckOnClick) {
			if( Midelio.Singleton<TutorialController>.Instance.tutorialStage==stage )
			{
				if(passStage)
				{
				Midelio.Singleton<TutorialController>.Instance.PassStage();}
				Midelio.Singleton<TutorialController>.Instance.CheckStage();

			}
		}
	}
}
