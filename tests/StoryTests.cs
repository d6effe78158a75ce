/*
 * Plays from the main menu or from a chosen arrival and checks which message or tutorial shows,
 * how clicks move through its sentences, when achievements are granted and the order of the intro
 * and ending scenes. Shown picks the visible message, Said reads its box text, and ClickThrough
 * clicks until it is gone. Tests act by sending messages to named objects and then read the scene,
 * the shown text and the prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tutorials and messages, achievements, and the intro and ending scenes, from the start.</summary>
public class StoryTests : GameTest
{
	static GameObject Shown()
	{
		// A conversation wins when both exist. Null when neither does.
		return GameObject.FindGameObjectWithTag("Conversation") ?? GameObject.FindGameObjectWithTag("Tutorial");
	}

	static string Said() { return Shown().GetComponent<TutorialMessage>().convoBox.text; }

	/// <summary>Clicks (a moment apart) until no message is left or the scene changes.</summary>
	static void ClickThrough()
	{
		string scene = Application.loadedLevelName;
		// At most 12 clicks, 0.3 seconds apart. The clicks stop as soon as nothing is shown or the
		// scene has changed, and 2 more seconds follow.
		for (int i = 0; i < 12 && Shown() && Application.loadedLevelName == scene; i++) Run("tap Mouse0", "wait 0.3");
		Run("wait 2");
	}

	[Fact]
	public void ANewGameShowsEachTutorialOnceInItsScene()
	{
		Start("Main Menu");
		Run("wait 0.1", "send \"Menu Holder\" LoadIntro true", "wait 1.5");
		ClickThrough();
		Assert.Equal("Mothership", Application.loadedLevelName);
		Assert.Equal("Welcome aboard.", Said());
		// The mothershipIntro flag is cleared once its tutorial has shown.
		Assert.False(PlayerPrefsX.GetBool("mothershipIntro"));
		// The next click brings up four arrows, and they are gone once the message has been
		// clicked through.
		Run("tap Mouse0", "wait 0.1");
		Assert.Equal(4, Count("Arrow"));
		ClickThrough();
		Assert.Equal(0, Count("Arrow"));

		Run("send Canvas LoadLevel PlanetSelect", "wait 2");
		Assert.Equal("Pick a planet to visit.", Said());
		ClickThrough();
		Run("send Canvas LoadLevel Planet1", "wait 2");
		// One arrow per building.
		Assert.Equal(Count("Building"), Count("Arrow"));
		Run("wait 4");
		Assert.False(Get<ShipStats>("Player Ship").isTargetable, "the countdown waits for the tutorial");
		ClickThrough();
		Run("wait 2");
		Assert.True(Get<ShipStats>("Player Ship").isTargetable);
		// Only one TutorialManager exists after the planet tutorial.
		Assert.Equal(1, Count("TutorialManager"));

		Run("send \"Menu Holder\" LoadLevel PlanetSelect", "wait 2");
		// On the second visit to each scene nothing is shown.
		Assert.Null(Shown());
		Run("send Canvas LoadLevel Planet1", "wait 2");
		Assert.Null(Shown());
		Run("wait 3.5");
		Assert.True(Get<ShipStats>("Player Ship").isTargetable, "with no tutorial the countdown starts by itself");
		NoErrors();
	}

	[Fact]
	public void AMessageTypesOutAClickCompletesItTheNextMovesOnAndLateClicksAreIgnored()
	{
		Start("Main Menu");
		Run("wait 0.1", "send \"Menu Holder\" LoadIntro false", "wait 1.2");
		// After 1.2 seconds the sentence is only partly typed out, between 1 and 15 characters.
		Assert.InRange(Said().Length, 1, 15);
		// A click between opening and closing the options does not complete the text. The next
		// click completes it, and the one after that starts the next sentence.
		Run("send \"Menu Holder\" Options", "tap Mouse0", "send \"Menu Holder\" Options");
		Assert.NotEqual("Our planet is dying.", Said());
		Run("tap Mouse0");
		Assert.Equal("Our planet is dying.", Said());
		Run("tap Mouse0", "wait 0.1");
		Assert.StartsWith("Br", Said());
		// The remaining clicks finish the intro and the game moves to the Mothership scene.
		Run("tap Mouse0", "tap Mouse0", "tap Mouse0", "tap Mouse0", "wait 2");
		Assert.Equal("Mothership", Application.loadedLevelName);
		NoErrors();

		// A last sentence that waits for its stop closes the message when the stop comes.
		Start("Main Menu");
		Run("wait 0.1", "send \"Menu Holder\" LoadIntro false", "wait 1.2", "tap Mouse0", "tap Mouse0", "wait 0.1");
		// The last sentence is made to wait for Humans, and the ProgressTutorial call below
		// supplies it.
		Shown().GetComponent<TutorialMessage>().stopIfObjectExists[1] = "Humans";
		Run("send Conversation ProgressTutorial Humans", "wait 2");
		Assert.Equal("Mothership", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void ESkipsOnlyWhereTheSceneShowsTheSkipHint()
	{
		Start("Main Menu");
		Run("wait 0.1", "send \"Menu Holder\" LoadIntro true", "wait 1.5");
		Assert.True(Get<UnityEngine.UI.Text>("Skip").enabled);
		Run("tap E", "wait 2");
		Assert.Equal("Mothership", Application.loadedLevelName);
		Run("wait 1", "tap E", "wait 1");
		Assert.Equal("Welcome aboard.", Said());
		NoErrors();
	}

	[Fact]
	public void AReturnWithCreaturesShowsTheFirstResourceTutorialThatWaitsForOneToBeUsed()
	{
		// The firstResource flag is set, and health 20 lets the ship survive the trip.
		Arrive("Planet1", "firstResource", 1, "health", 20, "currentHealth", 20);
		Run("wait 4", "tap Space");
		// Up to 80 checks, 0.1 seconds apart, so about 8 seconds, for two humans to fill the hold.
		for (int i = 0; i < 80 && Get<ShipStats>("Player Ship").currentCapacity < 2; i++) Run("wait 0.1");
		// E calls the mothership, and putting the ship on its beam takes it home.
		Run("tap E", "wait 5.2");
		Find("Player Ship").transform.position = Find("Mothership Beam").transform.position;
		Run("wait 3");
		Assert.Equal("Mothership", Application.loadedLevelName);
		Assert.Equal("Drag a creature into a room.", Said());
		int creatures = Count("Resource");
		Assert.True(creatures > 1);
		// One arrow per creature.
		Assert.Equal(creatures, Count("Arrow"));
		// An arrow keeps its place over its walking creature.
		Arrow arrow = GameObject.FindGameObjectWithTag("Arrow").GetComponent<Arrow>();
		Run("wait 1");
		// The arrow sits exactly 50 units above its creature after it has walked for a second.
		Assert.Equal(arrow.parent.transform.position + new Vector3(0, 50, 0), arrow.transform.position);
		// Neither a click nor the Room progress call moves this message on.
		Run("tap Mouse0", "wait 0.5", "send \"First Resource(Clone)\" ProgressTutorial Room", "wait 0.5");
		Assert.Equal("Drag a creature into a room.", Said());

		GameObject creature = GameObject.FindGameObjectWithTag("Resource");
		// The creature is renamed so that the send commands can reach it by a unique name.
		creature.name = "Dragged";
		Run("mouse 700 300", "down Mouse0", "send Dragged FollowMouse", "frames 1",
			"mouse 300 800", "send Dragged FollowMouse", "frames 2", "up Mouse0", "wait 2");
		Assert.Equal("Rooms level up with experience.", Said());
		Assert.Equal(0, Count("Arrow"));
		// The click on a second creature closes the message, which ignores the creature's use.
		GameObject second = GameObject.FindGameObjectWithTag("Resource");
		second.name = "Second";
		int xp = second.GetComponent<HumanResource>().xpVal;
		Run("mouse 700 300", "down Mouse0", "send Second FollowMouse", "frames 1",
			"mouse 750 800", "send Second FollowMouse", "wait 0.3", "up Mouse0", "wait 2");
		Assert.Null(Shown());
		// Its xp is still credited to Healthxp, and the dragged creature is used up.
		Assert.Equal(xp, PlayerPrefs.GetInt("Healthxp"));
		Assert.False(second);
		// The firstResource flag is cleared once the tutorial is done.
		Assert.False(PlayerPrefsX.GetBool("firstResource"));
		NoErrors();
	}

	[Fact]
	public void ARoomAtLevelFiveUnlocksBombsAndTheNextPlanetShowsTheirTutorialOnce()
	{
		// The room starts at level 4 with 99 xp, so one dragged creature takes it to level five.
		Arrive("Mothership", "unlockedBombs", 1, "Weapons and Shieldslevel", 4, "Weapons and Shieldsxp", 99, "YellowHumans", 1, "YellowExperience", 5);
		Assert.Null(Shown());
		GameObject.FindGameObjectWithTag("Resource").name = "Dragged";
		Run("mouse 700 300", "down Mouse0", "send Dragged FollowMouse", "frames 1",
			"mouse 300 800", "send Dragged FollowMouse", "frames 2", "up Mouse0", "wait 2");
		Assert.True(Find("TutorialObject").GetComponent<TutorialController>().unlockedBombs);
		Run("send Canvas LoadLevel PlanetSelect", "wait 2", "send Canvas LoadLevel Planet1", "wait 3");
		Assert.Equal("Right click drops a bomb.", Said());
		// The unlockedBombs flag is cleared once the bomb tutorial has shown, so the next visit
		// shows nothing.
		Assert.False(PlayerPrefsX.GetBool("unlockedBombs"));
		ClickThrough();
		Run("send \"Menu Holder\" LoadLevel PlanetSelect", "wait 2", "send Canvas LoadLevel Planet1", "wait 2");
		Assert.Null(Shown());
		NoErrors();
	}

	[Fact]
	public void AfterADeathOrAReturnTheMothershipShowsTheDueTutorialsElseTheDeathOrDailyMessage()
	{
		Arrive("Planet1", "firstDefeat", 1, "mothershipTutorial", 1);
		// Two hits of 10, half a second apart, destroy the ship and return it to the mothership.
		Run("wait 4", "send \"Player Ship\" TakeDamage 10", "wait 0.5", "send \"Player Ship\" TakeDamage 10", "wait 3");
		Assert.Equal("Mothership", Application.loadedLevelName);
		Assert.Equal("Your ship was destroyed.", Said());
		Run("tap Mouse0", "wait 1");
		Assert.StartsWith("Creatures", Said());
		ClickThrough();
		Assert.Null(Shown());

		Run("send Canvas LoadLevel PlanetSelect", "wait 2", "send Canvas LoadLevel Planet1", "wait 4",
			"send \"Player Ship\" TakeDamage 10", "wait 0.5", "send \"Player Ship\" TakeDamage 10", "wait 3");
		// With no tutorial due, the death message shows on its own.
		string death = Said();
		ClickThrough();
		Assert.Null(Shown());

		foreach (int blue in new[] { 0, 2 })
		{
			Arrive("Mothership", "daily", 1, "BlueHumans", blue);
			// After a daily return a message shows only when blue humans were brought back.
			Assert.Equal(blue > 0, Shown() != null);
		}
		// The death message begins with a quotation mark.
		Assert.StartsWith("\"", death);
		NoErrors();
	}

	[Fact]
	public void Planet3ShowsABossTutorialOnEveryLoadAndACarriedCountdownStartsAtTheClose()
	{
		foreach (int day in new[] { 1, 5, 1 })
		{
			Arrive("Planet3", "countdown", day);
			Run("wait 2");
			// Each load of Planet3 shows a boss tutorial. Day 1 gets its own sentence.
			Assert.Equal(day == 1 ? "Today the boss is here." : "The boss hides in a bunker.", Said());
		}
		// Linking the countdown to the message holds it while the message is open.
		Shown().GetComponent<TutorialMessage>().countdown = Find("Countdown");
		Run("wait 5");
		// The countdown stays at 3 while the message is open. The 2-second wait at the end of
		// ClickThrough brings it down to 1.
		Assert.Equal(3, Get<Countdown>("Countdown").seconds);
		ClickThrough();
		Assert.Equal(1, Get<Countdown>("Countdown").seconds);
		Run("wait 1");
		Assert.True(Get<ShipStats>("Player Ship").isTargetable);
		NoErrors();
	}

	[Fact]
	public void GameUnlocksFadesCheckTheCountersAndTheMenuResetsThem()
	{
		Start("Main Menu");
		Run("wait 0.1");
		foreach (var c in new[] { ("turrets", 50), ("redAliens", 99), ("squishedHumans", 12), ("blue", 100), ("yellow", 49) })
			PlayerPrefs.SetInt(c.Item1, c.Item2);
		Run("send \"Menu Holder\" LoadIntro false");
		// With these counters, achievements 0, 10 and 11 are granted, and 1 and 13 are not.
		Assert.Equal(new[] { true, false, true, true, false }, new[] { 0, 1, 10, 11, 13 }.Select(Achieved));
		PlayerPrefs.SetInt("YellowHumans", 5);
		// Five yellow humans banked on the mothership grant achievement 12.
		Run("wait 1.5", "tap E", "wait 2");
		Assert.True(Achieved(12), "a full hold of yellow creatures");

		Run("send \"Menu Holder\" LoadLevel \"Main Menu\"", "wait 2", "send \"Menu Holder\" ResetAchievements");
		// new bool[4] is four false values, so all four achievements are cleared.
		Assert.Equal(new bool[4], new[] { 0, 10, 11, 12 }.Select(Achieved));
		NoErrors();
	}

	[Fact]
	public void TheIntroAndEndingsLoadInTurnWithWalkersAndEndgameLoadsItsScene()
	{
		Start("Main Menu");
		Run("wait 0.1", "send \"Menu Holder\" LoadLevel Victory", "wait 2");
		Assert.Equal("The boss is beaten!", Said());
		Run("wait 3");
		Transform walkers = Find("Human Spawner").transform;
		Assert.InRange(walkers.childCount, 2, 4);
		Assert.True(walkers.GetChild(0).GetComponent<Animator>().enabled);
		// Every walker stays within x from -8 to 8.
		Assert.All(Enumerable.Range(0, walkers.childCount), i => Assert.InRange(walkers.GetChild(i).position.x, -8f, 8f));
		ClickThrough();
		Assert.Equal("Victory Part 2", Application.loadedLevelName);
		// Loading the menu through ENDGAME sets the countdown back to 0 after it was set to 7.
		Run("send \"Menu Holder\" SetCountdown 7", "send ENDGAME loadScene \"Main Menu\"", "wait 0.1");
		Assert.Equal(0, PlayerPrefs.GetInt("countdown"));
		Assert.Equal("Main Menu", Application.loadedLevelName);

		// On the last day a lost boss fight goes through the failure scenes, not back to Planet3.
		Arrive("Planet3", "countdown", 1, "health", 1, "currentHealth", 1);
		ClickThrough();
		// With health 1, one hit kills the ship on the last day.
		Run("wait 3", "send \"Player Ship\" TakeDamage 1", "wait 2");
		foreach (string next in new[] { "Failure", "Failure 2", "Failure 3", "Main Menu" })
		{
			Assert.Equal(next, Application.loadedLevelName);
			ClickThrough();
		}
		Assert.False(PlayerPrefsX.GetBool("canContinue"));
		NoErrors();
	}
}
