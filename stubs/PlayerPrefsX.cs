// Stand-in for the PlayerPrefsX helper: booleans kept in PlayerPrefs as ints (1 true, 0 false).
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}

	/// <summary>False when the key was never set.</summary>
	public static bool GetBool(string name)
	{
		return PlayerPrefs.HasKey(name) && PlayerPrefs.GetInt(name) == 1;
	}
}
