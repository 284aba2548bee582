using UnityEngine;
using Midelio;

/// <summary>
/// The player's money, bars and honor, kept across scenes and in PlayerPrefs. Each Update takes the
/// amount off: a cost is passed positive, a gain negative.
/// </summary>
public class Inventory : Singleton<Inventory>
{
	public int money;
	public int bars;
	public int honor;

	void Awake()
	{
		if (!KeepAcrossScenes())
		{
			return;
		}
		money = PlayerPrefs.GetInt("money", 0);
		bars = PlayerPrefs.GetInt("bars", 0);
		honor = PlayerPrefs.GetInt("honor", 0);
	}

	public void UpdateMoney(int amount)
	{
		money -= amount;
		PlayerPrefs.SetInt("money", money);
	}

	public void UpdateBars(int amount)
	{
		bars -= amount;
		PlayerPrefs.SetInt("bars", bars);
	}

	public void UpdateHonor(int amount)
	{
		honor -= amount;
		PlayerPrefs.SetInt("honor", honor);
	}
}
