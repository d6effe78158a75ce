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

	protected static string Run(params string[] lines)
	{
		return string.Join("\n", lines.Select(Commands.Execute).Where(o => o != null));
	}

	protected static GameObject Find(string name) { return GameObject.Find(name); }

	protected static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>The scripts threw nothing, as Unity's console would show.</summary>
	protected static void NoErrors()
	{
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors.Select(e => e.ToString())));
	}
}
