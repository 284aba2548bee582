using UnityEngine;

namespace Midelio
{
	/// <summary>
	/// The one T of the game: the one in the scene, or a new object holding one.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
					{
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// Keeps this object across scene loads. A copy that a scene brings again is destroyed, and gets
		/// false.
		/// </summary>
		protected bool KeepAcrossScenes()
		{
			if (Instance != this)
			{
				Destroy(gameObject);
				return false;
			}
			DontDestroyOnLoad(gameObject);
			return true;
		}
	}
}
