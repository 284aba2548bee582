using UnityEngine;
using Midelio;

public class RaceController : MonoBehaviour
{
	public ChallengeButton[] races;

	/// <summary>
	/// Dims and disables the race buttons whose bet the player cannot cover, and makes the others live.
	/// </summary>
	public void CheckMoneyBet()
	{
		foreach (ChallengeButton race in races)
		{
			bool covered = race.Config.moneyBet <= Singleton<Inventory>.Instance.money && race.Config.honorBet <= Singleton<Inventory>.Instance.honor;
			race.GetComponent<UI2DSprite>().alpha = covered ? 1f : 0.5f;
			race.GetComponent<Collider>().enabled = covered;
		}
	}
}
