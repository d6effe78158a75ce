/*
 * Loads every scene and checks that it names itself and runs for a moment without errors. It also
 * replays the lines of the example script from the repository against Planet1 and checks the ship
 * took off and the beam came on.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Theory]
	[InlineData("Splashscreen"), InlineData("Main Menu"), InlineData("Intro"), InlineData("Mothership"), InlineData("PlanetSelect")]
	[InlineData("Planet1"), InlineData("Planet2"), InlineData("Planet3"), InlineData("Planet4")]
	[InlineData("Victory"), InlineData("Victory Part 2"), InlineData("Failure"), InlineData("Failure 2"), InlineData("Failure 3")]
	public void EverySceneStartsAndRuns(string scene)
	{
		Start(scene);
		// Run returns the output of the commands it runs. The scene command prints the scene name.
		Assert.Equal("scene = " + scene, Run("scene"));
		Run("wait 1.5");
		NoErrors();
	}

	[Fact]
	public void TheReadmeExampleFliesTheShipAndSwitchesTheBeamOn()
	{
		Start("Planet1");
		string[] lines = File.ReadAllLines(Path.Combine(Root(), "play", "examples", "first-planet.txt"));
		string output = Run(lines);
		Assert.Contains("Player Ship ShipStats.isTargetable = True", output);
		Assert.Contains("TractorBeam BeamControls.isActive = True", output);
		Assert.True(Find("Player Ship").transform.position.x > 2);
		NoErrors();
	}

	/// <summary>
	/// Walks up from the working directory to the first folder that holds README.md. Above the
	/// filesystem root GetDirectoryName returns null and File.Exists is false, so the loop keeps
	/// going.
	/// </summary>
	static string Root()
	{
		string dir = Directory.GetCurrentDirectory();
		while (!File.Exists(Path.Combine(dir, "README.md"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}
}
