// Stand-in for the store's achievement service (Steamworks' SteamUserStats): a plain in-memory
// set of unlocked achievements, with no store behind it; each new unlock is printed.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly HashSet<string> unlocked = new HashSet<string>();

		/// <summary>Unlocks the achievement, printing "achievement NAME unlocked" the first time.</summary>
		public static bool SetAchievement(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			if (unlocked.Add(name))
			{
				System.Console.WriteLine("achievement " + name + " unlocked");
			}
			return true;
		}

		/// <summary>Nothing to send: the unlocks are already kept.</summary>
		public static bool StoreStats()
		{
			return true;
		}

		public static bool GetAchievement(string name, out bool achieved)
		{
			achieved = name != null && unlocked.Contains(name);
			return true;
		}

		/// <summary>Clears the unlocked achievements when achievementsToo (there are no other stats).</summary>
		public static bool ResetAllStats(bool achievementsToo)
		{
			if (achievementsToo)
			{
				unlocked.Clear();
			}
			return true;
		}
	}
}
