// Stand-in for the engine's standard-assets camera rig (UnityStandardAssets.Cameras), which cannot be had here.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
	/// <summary>The camera follows its target.</summary>
	public class AutoCam : MonoBehaviour
	{
		public Transform target;

		public void SetTarget(Transform newTarget) { target = newTarget; }

		void Update()
		{
			if (target != null) transform.position = target.position;
		}
	}
}
