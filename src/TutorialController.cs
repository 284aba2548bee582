using UnityEngine;
using Midelio;

/// <summary>
/// The tutorial's stage, kept in PlayerPrefs "tutorialStage", and the hint of each stage.
/// </summary>
public class TutorialController : Singleton<TutorialController>
{
	public GameObject[] hints;
	public int tutorialStage;

	void Awake()
	{
		tutorialStage = PlayerPrefs.GetInt("tutorialStage", 0);
	}

	/// <summary>
	/// Shows the current stage's hint and hides the others.
	/// </summary>
	public void CheckStage()
	{
		for (int i = 0; i < hints.Length; i++)
		{
			hints[i].SetActive(i == tutorialStage);
		}
	}

	public void PassStage()
	{
		tutorialStage++;
		PlayerPrefs.SetInt("tutorialStage", tutorialStage);
	}
}
