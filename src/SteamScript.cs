using UnityEngine;

/// <summary>
/// Unlocks the store achievements ("ACH_" + id). The counter achievements unlock when their
/// PlayerPrefs counters reach the thresholds below.
/// </summary>
public class SteamScript : MonoBehaviour
{
	public int turretsNeeded = 50;
	public int redAliensNeeded = 100;
	public int squishedHumansNeeded = 10;
	public int blueNeeded = 100;
	public int yellowNeeded = 50;

	public void UnlockAchi(int id)
	{
		Steamworks.SteamUserStats.SetAchievement("ACH_" + id);
		Steamworks.SteamUserStats.StoreStats();
	}

	/// <summary>
	/// Called by Fade before each scene change.
	/// </summary>
	public void CheckAchievements()
	{
		if(PlayerPrefs.GetInt("turrets") >= turretsNeeded)
		{
			UnlockAchi(0);
		}
		if(PlayerPrefs.GetInt("redAliens") >= redAliensNeeded)
		{
			UnlockAchi(1);
		}
		if(PlayerPrefs.GetInt("squishedHumans") >= squishedHumansNeeded)
		{
			UnlockAchi(10);
		}
		if(PlayerPrefs.GetInt("blue") >= blueNeeded)
		{
			UnlockAchi(11);
		}
		if(PlayerPrefs.GetInt("yellow") >= yellowNeeded)
		{
			UnlockAchi(13);
		}
	}
}
