using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Midelio
{
	/// <summary>
	/// Loads scenes with a config; kept across scenes.
	/// </summary>
	public class GeneralEventSystem : Singleton<GeneralEventSystem>
	{
		public static event Action<ISceneDTO> OnLevelFinishedLoadingWithConfigEvent;

		void Awake()
		{
			KeepAcrossScenes();
		}

		public void LoadLevelWithConfig(string scene, ISceneDTO config)
		{
			SceneManager.LoadScene(scene);
			StartCoroutine(LevelFinishedLoadingWithConfig(config));
		}

		IEnumerator LevelFinishedLoadingWithConfig(ISceneDTO config)
		{
			// The scene's scripts subscribe in Start, which runs before the next frame's updates.
			yield return null;
			if (OnLevelFinishedLoadingWithConfigEvent != null)
			{
				OnLevelFinishedLoadingWithConfigEvent(config);
			}
		}
	}
}
