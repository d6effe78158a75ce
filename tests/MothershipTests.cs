/*
 * Tests the mothership scene: unloading cargo into walking creatures, dragging them onto rooms to
 * level them up, turning them into resources for repairs in the docking bay, zooming the view, and
 * the rules for leaving and counting days. Each test calls Arrive with a scene and pairs of
 * PlayerPrefs keys and values. It then drives the mouse and messages through Run and asserts on
 * room levels, prefs, label texts and achievements. Drag renames the creature it takes, so that
 * command lines can address it and a later Drag of the same colour picks another one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The mothership's jobs, in screen pixels: the prison between x 400 and 1000 at y 300 (walls at
/// 350 and 1050), the rooms at y 800 (x 300, 750, 1200, 1650) and the docking bay at (1500, 300).
/// </summary>
public class MothershipTests : GameTest
{
	/// <summary>
	/// Picks by clone name and the Resource tag, so a creature renamed by Drag, or one that is not
	/// tagged Resource, is never taken.
	/// </summary>
	static GameObject Creature(string type)
	{
		return Host.Objects().First(g => g.name == type + " Creature(Clone)" && g.tag == "Resource");
	}

	static int Creatures() { return GameObject.FindGameObjectsWithTag("Resource").Length; }

	/// <summary>What the creature's event trigger does: follows the held mouse, then it is released.</summary>
	static GameObject Drag(string type, float x, float y)
	{
		GameObject creature = Creature(type);
		// The name Dragged lets the command lines address this one creature. The press at (700,
		// 300) lands in the prison, and FollowMouse is sent at the press and again after the move,
		// before the release over the drop point.
		creature.name = "Dragged";
		Run("mouse 700 300", "down Mouse0", "send Dragged FollowMouse", "frames 1",
			"mouse " + x + " " + y, "send Dragged FollowMouse", "frames 2", "up Mouse0", "frames 2");
		// Renaming after the drop keeps Creature from picking this one again for a later Drag.
		creature.name = "Dropped";
		return creature;
	}

	static string Text(string name) { return Get<Text>(name).text; }

	static RoomInformation Room(string name) { return Get<RoomInformation>(name); }

	/// <summary>
	/// Two blue and three yellow humans become five walking creatures, the hold is emptied, and the
	/// price labels show each colour's experience. Three yellow in a hold of 3 earns achievement
	/// 12, while 2 × 5 + 3 × 20 = 70 experience is far below the 1000 of achievement 16.
	/// </summary>
	[Fact]
	public void UnloadingCargoWalksTheCreaturesInThePrison()
	{
		Arrive("Mothership", "BlueHumans", 2, "YellowHumans", 3, "BlueExperience", 5, "YellowExperience", 20, "cargo", 3);
		Assert.Equal(5, Creatures());
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Resource").Count(g => g.GetComponent<HumanResource>().xpVal == 5));
		Assert.Equal("=    5", Text("Blue Price"));
		Assert.Equal("=    20", Text("Gold Price"));
		Assert.Equal(0, PlayerPrefs.GetInt("BlueHumans") + PlayerPrefs.GetInt("YellowHumans"));
		Assert.True(Achieved(12), "all the cargo was yellow");
		Run("wait 1");
		Assert.False(Achieved(16), "70 experience is under 1000");
		// A yellow creature covers 20 px in 2 s, about 10 px a second while it keeps its
		// direction.
		Vector3 start = Creature("Yellow").transform.position;
		Run("wait 2");
		Assert.Equal(20f, Mathf.Abs(Creature("Yellow").transform.position.x - start.x), 1);
		// Over 80 s every creature stays on the prison floor at y 300, within 15 px of the walls
		// at 350 and 1050.
		for (int i = 0; i < 4; i++)
		{
			Run("wait 20");
			foreach (GameObject c in GameObject.FindGameObjectsWithTag("Resource"))
			{
				Assert.InRange(c.transform.position.x, 335f, 1065f);
				Assert.Equal(300f, c.transform.position.y);
			}
		}
		NoErrors();
	}

	/// <summary>
	/// With no humans there are no creatures, and the vendor is hidden. A batch of 4 blue at 10 and
	/// 8 yellow at 120 is 40 + 960 = 1000 experience, which unlocks achievement 16 a second after
	/// arrival. Eight yellow in a hold of 9 does not earn 12.
	/// </summary>
	[Fact]
	public void UnloadingHidesTheVendorWithoutCargoAndRewardsBigOrFullYellowBatches()
	{
		Arrive("Mothership", "BlueExperience", 5, "YellowExperience", 20, "cargo", 5);
		Assert.Equal(0, Creatures());
		Assert.False(Find("Vendor Holder"));
		Assert.False(Achieved(12));
		NoErrors();

		Arrive("Mothership", "BlueHumans", 4, "YellowHumans", 8, "BlueExperience", 10, "YellowExperience", 120, "cargo", 9);
		Assert.False(Achieved(12), "8 yellow in a hold of 9");
		Assert.False(Achieved(16), "the batch unlocks a second later");
		Run("wait 1");
		Assert.True(Achieved(16), "1000 experience");
		NoErrors();
	}

	/// <summary>
	/// Dropping a 20-experience yellow on the room at (300, 800) takes Weapons and Shields from
	/// level 1 to 2, stores its xp and level under the room's name, and raises laserShot to 2. The
	/// Xp label then shows 20 of the 30 needed for level 3.
	/// </summary>
	[Fact]
	public void ACreatureReleasedOverARoomLevelsItUp()
	{
		Arrive("Mothership", "BlueHumans", 1, "YellowHumans", 1, "BlueExperience", 5, "YellowExperience", 20, "laserShot", 1);
		Assert.Equal("1", Text("laserShot Icon"));
		GameObject creature = Drag("Yellow", 300, 800);
		Assert.Equal(2, Room("Weapons and Shields").roomLevel);
		Assert.Equal(20, PlayerPrefs.GetInt("Weapons and Shieldsxp"));
		Assert.Equal(2, PlayerPrefs.GetInt("Weapons and Shieldslevel"));
		Assert.Equal(2, PlayerPrefs.GetInt("laserShot"));
		Assert.Equal("2", Text("laserShot Icon"));
		Assert.Equal("20/30", Text("Xp"));
		// Only the blue creature is still tagged Resource, and the used one is destroyed within 2
		// s.
		Assert.Equal(1, Creatures());
		Run("wait 2");
		Assert.False(creature);
		// Hovering a room shows its information, hovering between the rooms none.
		GameObject info = Find("Health").transform.GetChild(0).gameObject;
		Run("mouse 525 800", "frames 2");
		Assert.False(info.activeSelf);
		Run("mouse 750 800", "frames 2");
		Assert.True(info.activeSelf);
		NoErrors();
	}

	/// <summary>
	/// Four yellow creatures worth 120 each go to the four rooms. Weapons at level 5 gives
	/// laserShot 3 and unlocks shields and bombs. Health and Capacity each add 2 per level from 1
	/// to 5, so 8 in all: health 5 to 13, current health 3 to 11, cargo 5 to 13.
	/// </summary>
	[Fact]
	public void OneDropClimbsSeveralLevelsAndAppliesEachRoomsUpgrades()
	{
		Arrive("Mothership", "BlueHumans", 1, "YellowHumans", 4, "BlueExperience", 5, "YellowExperience", 120,
			"health", 5, "currentHealth", 3, "cargo", 5, "laserShot", 1, "planetsAvail", 1);
		// Requirements 10, 30, 60, 100, 150...: 120 experience reaches level 5.
		Drag("Yellow", 300, 800);
		Assert.Equal(5, Room("Weapons and Shields").roomLevel);
		Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { "laserShot", "shieldHealth", "bombAvailable", "bombShot" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.True(Get<TutorialController>("TutorialObject").unlockedBombs);
		Drag("Yellow", 750, 800);
		Assert.Equal(13, PlayerPrefs.GetInt("health"));
		Assert.Equal(11, PlayerPrefs.GetInt("currentHealth"));
		Assert.Equal("11 / 13", Text("Ship Health Text"));
		Assert.Equal("11", Text("currentHealth Icon"));
		Drag("Yellow", 1200, 800);
		Assert.Equal(13, PlayerPrefs.GetInt("cargo"));
		Assert.Equal("13", Text("cargo Icon"));
		Drag("Yellow", 1650, 800);
		// Planets stops at level 3 with all three planets open, which earns achievement 2.
		Assert.Equal(3, Room("Planets").roomLevel);
		Assert.Equal(3, PlayerPrefs.GetInt("planetsAvail"));
		Assert.True(Achieved(2));
		// The planets room is maxed: it refuses the next creature.
		GameObject refused = Drag("Blue", 1650, 800);
		Assert.Equal(120, Room("Planets").roomXp);
		Run("wait 2");
		// The refused creature is not destroyed and keeps its Resource tag.
		Assert.True(refused);
		Assert.Equal("Resource", refused.tag);
		NoErrors();
	}

	/// <summary>
	/// Following 10, 30, 60, 100, 150, level n + 1 needs 5 × n × (n + 1), so level 10 needs 450,
	/// and 440 plus a 20-experience creature gives 460. Level 10 of Weapons and Shields brings
	/// bombShot 3 and achievement 6. With Capacity and Health at 10 and three planets open, it also
	/// completes achievement 9.
	/// </summary>
	[Fact]
	public void TheLastLevelsOfTheRoomsUnlockTheirAchievements()
	{
		Arrive("Mothership", "YellowHumans", 1, "YellowExperience", 20, "Capacitylevel", 10, "Healthlevel", 10, "planetsAvail", 3,
			"Weapons and Shieldslevel", 9, "Weapons and Shieldsxp", 440);
		Drag("Yellow", 300, 800);
		Assert.Equal(10, PlayerPrefs.GetInt("Weapons and Shieldslevel"));
		Assert.Equal(3, PlayerPrefs.GetInt("bombShot"));
		Assert.True(Achieved(6));
		Assert.True(Achieved(9), "all rooms maxed and three planets");
		NoErrors();
	}

	/// <summary>
	/// A drop at (1000, 550) hits no room. While walking back the creature is Untagged, so Creature
	/// and Creatures skip it. Within 1.5 s it is back in the prison, tagged Resource and walking,
	/// and no room experience or resources are given.
	/// </summary>
	[Fact]
	public void ACreatureReleasedAwayFromTheRoomsWalksBackToThePrison()
	{
		Arrive("Mothership", "BlueHumans", 1, "BlueExperience", 5);
		GameObject creature = Drag("Blue", 1000, 550);
		creature.name = "Dragged";
		Run("send Dragged MoveBackToPrison", "wait 0.5");
		Assert.Equal("Untagged", creature.tag);
		Run("wait 1");
		Assert.Equal("Resource", creature.tag);
		Assert.Equal(300f, creature.transform.position.y);
		Assert.InRange(creature.transform.position.x, 400f, 1000f);
		Assert.True(creature.GetComponent<HumanResource>().canWalk);
		Assert.Equal(0, new[] { "Weapons and Shields", "Health", "Capacity", "Planets" }.Sum(r => Room(r).roomXp));
		Assert.Equal(0, PlayerPrefs.GetInt("resources"));
		NoErrors();
	}

	/// <summary>
	/// Drops at (1500, 300) turn a yellow worth 6 and a blue worth 5 into 11 resources. Each
	/// AddHealth spends 5 for 1 health: 11 to 6 and 3 to 4, then 6 to 1 with health full at 5, so
	/// the third call changes nothing.
	/// </summary>
	[Fact]
	public void TheDockingBayTurnsCreaturesIntoResourcesAndRepairs()
	{
		Arrive("Mothership", "BlueHumans", 1, "YellowHumans", 1, "BlueExperience", 5, "YellowExperience", 6, "health", 5, "currentHealth", 3);
		Drag("Yellow", 1500, 300);
		Drag("Blue", 1500, 300);
		Assert.Equal(11, PlayerPrefs.GetInt("resources"));
		Assert.Equal("11", Text("Resource Text"));
		Assert.Equal("11", Text("Docking Bayresources Icon"));
		Run("send \"Docking Bay\" AddHealth");
		Assert.Equal(4, PlayerPrefs.GetInt("currentHealth"));
		Assert.Equal(6, PlayerPrefs.GetInt("resources"));
		Assert.Equal("4 / 5", Text("Ship Health Text"));
		Assert.True(Achieved(14));
		Run("send \"Docking Bay\" AddHealth", "send \"Docking Bay\" AddHealth");
		Assert.Equal(5, PlayerPrefs.GetInt("currentHealth"));
		Assert.Equal("1", Text("Docking Bayresources Icon"));
		// ShowRepairUI true swaps the Repair button for the repair and close buttons, and false
		// swaps them back.
		Run("send \"Docking Bay\" ShowRepairUI true");
		Assert.True(Find("Repair Health Button") && Find("Close Repair Button"));
		Assert.False(Find("Repair Button"));
		Run("send \"Docking Bay\" ShowRepairUI false");
		Assert.False(Find("Repair Health Button"));
		Assert.True(Find("Repair Button"));
		NoErrors();
	}

	/// <summary>
	/// AddHealth does nothing with only 4 resources or at full health, and spends nothing in either
	/// case. Achievement 15 needs ten repairs in one visit; nine, costing 45 of the 100 resources,
	/// do not earn it.
	/// </summary>
	[Fact]
	public void RepairsNeedFiveResourcesAndMissingHealth()
	{
		Arrive("Mothership", "health", 5, "currentHealth", 2, "resources", 4);
		Run("send \"Docking Bay\" AddHealth");
		Assert.Equal(2, PlayerPrefs.GetInt("currentHealth"));
		Assert.Equal(4, PlayerPrefs.GetInt("resources"));
		Assert.False(Achieved(14));

		Arrive("Mothership", "health", 5, "currentHealth", 5, "resources", 50);
		Run("send \"Docking Bay\" AddHealth");
		Assert.Equal(5, PlayerPrefs.GetInt("currentHealth"));
		Assert.Equal(50, PlayerPrefs.GetInt("resources"));

		// Ten repairs in one visit.
		Arrive("Mothership", "health", 20, "currentHealth", 5, "resources", 100);
		for (int i = 0; i < 9; i++) Run("send \"Docking Bay\" AddHealth");
		Assert.False(Achieved(15));
		Run("send \"Docking Bay\" AddHealth");
		Assert.True(Achieved(15));
		NoErrors();
	}

	/// <summary>
	/// A scroll of 0.05 sets the view scale to 1.25, and larger scrolls stop at 1.5 and 0.5. For
	/// the frame of a zoom the creature's isMovingCam is set and its position held, and the flag is
	/// cleared on the next frame. At 0.5 its minX is 200, and it walks again afterwards.
	/// </summary>
	[Fact]
	public void TheScrollWheelZoomsBetweenTheLimitsAndHoldsTheCreatures()
	{
		Arrive("Mothership", "YellowHumans", 1, "YellowExperience", 20);
		HumanResource creature = Creature("Yellow").GetComponent<HumanResource>();
		Transform view = Find("UI Holder").transform;
		Run("scroll 0.05", "frames 1");
		Assert.Equal(1.25f, view.localScale.x, 3);
		Assert.True(creature.isMovingCam);
		Vector3 held = creature.transform.position;
		Run("frames 1");
		Assert.Equal(held, creature.transform.position);
		Assert.False(creature.isMovingCam);
		Run("scroll 1", "frames 1");
		Assert.Equal(1.5f, view.localScale.x, 3);
		Run("scroll -1", "frames 1");
		Assert.Equal(0.5f, view.localScale.x, 3);
		Assert.Equal(200f, creature.minX.x, 1);
		Run("wait 1");
		Assert.True(Mathf.Abs(creature.transform.position.x - held.x) > 5);
		NoErrors();
	}

	/// <summary>
	/// Leaving while a creature remains shows a Cannot Progress tooltip under the Canvas and stays
	/// on the Mothership, and DestroyTooltip removes it within a frame. Once the creature is turned
	/// into resources, the same LoadLevel reaches PlanetSelect.
	/// </summary>
	[Fact]
	public void DepartingWithCreaturesLeftShowsATooltipAndStays()
	{
		Arrive("Mothership", "BlueHumans", 1, "BlueExperience", 5);
		Run("send Canvas LoadLevel PlanetSelect", "wait 1.5");
		Assert.Equal("Mothership", Application.loadedLevelName);
		GameObject tooltip = Find("Cannot Progress Tooltip(Clone)");
		Assert.True(tooltip);
		Assert.Equal(Find("Canvas").transform, tooltip.transform.parent);
		Run("send \"Cannot Progress Tooltip(Clone)\" DestroyTooltip \"@Cannot Progress Tooltip(Clone)\"", "frames 1");
		Assert.False(tooltip);

		Drag("Blue", 1500, 300);
		Run("send Canvas LoadLevel PlanetSelect", "wait 1.5");
		Assert.Equal("PlanetSelect", Application.loadedLevelName);
		NoErrors();
	}

	/// <summary>
	/// Planet4 opens only with planetsAvail 3 and Planet2 with 2 or more; a refused load stays on
	/// PlanetSelect. Every Arrive sets the countdown back to 20, so only the last run's single
	/// trip, to Planet4, is counted: 20 - 1 = 19.
	/// </summary>
	[Fact]
	public void PlanetsOpenWithTheUnlockedCountAndEachTripTakesADay()
	{
		foreach (int unlocked in new[] { 1, 2, 3 })
		{
			Arrive("PlanetSelect", "planetsAvail", unlocked, "countdown", 20);
			Run("send Canvas LoadLevel Planet4", "wait 1.5");
			Assert.Equal(unlocked == 3 ? "Planet4" : "PlanetSelect", Application.loadedLevelName);
			if (unlocked == 3) continue;
			Run("send Canvas LoadLevel Planet2", "wait 1.5");
			Assert.Equal(unlocked == 2 ? "Planet2" : "PlanetSelect", Application.loadedLevelName);
			if (unlocked == 2) continue;
			Run("send Canvas LoadLevel Planet1", "wait 1.5");
			Assert.Equal("Planet1", Application.loadedLevelName);
		}
		Assert.Equal(19, PlayerPrefs.GetInt("countdown"));
		NoErrors();

		// The first trip of a run, with no countdown yet, and the day back on the mothership.
		Arrive("Mothership");
		// The day shown is 31 minus the countdown. No countdown yet shows Day 1, as 30 would, the
		// first trip leaves 29 and Day 2, and a countdown of 1 shows Day 30.
		Run("wait 1");
		Assert.Equal("Day 1", Text("FinaleCountdown"));
		Run("send Canvas LoadLevel PlanetSelect", "wait 1.5", "send Canvas LoadLevel Planet1", "wait 1.5");
		Assert.Equal(29, PlayerPrefs.GetInt("countdown"));
		Host.LoadScene("Mothership");
		Run("wait 1.5");
		Assert.Equal("Day 2", Text("FinaleCountdown"));
		NoErrors();
	}

	/// <summary>
	/// With a countdown of 1 and all planets open there is no Depart button. LoadLevel PlanetSelect
	/// goes straight to Planet3 within two frames and stays there, and the countdown stays at 1.
	/// </summary>
	[Fact]
	public void OnTheLastDayLeavingGoesToTheBoss()
	{
		Arrive("Mothership", "countdown", 1, "planetsAvail", 3);
		Assert.False(Find("Depart Button"));
		Run("wait 1");
		Assert.Equal("Day 30", Text("FinaleCountdown"));
		Run("send Canvas LoadLevel PlanetSelect", "frames 2");
		Assert.Equal("Planet3", Application.loadedLevelName);
		Run("wait 2");
		Assert.Equal("Planet3", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("countdown"));
		NoErrors();
	}
}
