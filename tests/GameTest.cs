using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start program does: a reset engine with empty PlayerPrefs,
/// play's scenes and assets, and the scene loaded.
/// </summary>
public abstract class GameTest
{
	protected static void Start(string scene)
	{
		Steamworks.SteamUserStats.ResetAllStats(true);
		Commands.Boot(scene);
	}

	/// <summary>
	/// From the start: the main menu (whose music and tutorial controller are kept), then the saved
	/// values a game leaves, then the scene.
	/// </summary>
	protected static void Arrive(string scene, params object[] prefs)
	{
		Start("Main Menu");
		Run("wait 0.1");
		for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
		Host.LoadScene(scene);
		Run("wait 0.5");
	}

	protected static string Run(params string[] lines)
	{
		return string.Join("\n", lines.Select(Commands.Execute).Where(o => o != null));
	}

	protected static GameObject Find(string name) { return GameObject.Find(name); }

	protected static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	protected static int Count(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }

	protected static bool Achieved(int id)
	{
		bool done;
		Steamworks.SteamUserStats.GetAchievement("ACH_" + id, out done);
		return done;
	}

	/// <summary>The scripts threw nothing, as Unity's console would show.</summary>
	protected static void NoErrors()
	{
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors.Select(e => e.ToString())));
	}
}
