using System;
using UnityEngine;

namespace Midelio
{
	/// <summary>
	/// Counts down to a moment on its label and then calls back once.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		public UILabel label;

		private float secondsLeft;
		private Action done;

		/// <summary>
		/// Counts down to start + wait, and calls done when it is reached: at once if it has passed.
		/// </summary>
		public void StartTimer(TimeSpan wait, Action done, DateTime start)
		{
			this.done = done;
			secondsLeft = (float)(start + wait - DateTime.Now).TotalSeconds;
			Count();
		}

		void Update()
		{
			if (done != null)
			{
				// Unscaled, since a race can leave the game frozen.
				secondsLeft -= Time.unscaledDeltaTime;
				Count();
			}
		}

		void Count()
		{
			if (secondsLeft > 0)
			{
				TimeSpan left = TimeSpan.FromSeconds(Math.Ceiling(secondsLeft));
				label.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
				return;
			}
			Action finished = done;
			done = null;
			finished();
		}
	}
}
