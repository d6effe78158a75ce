/*
 * Drives the planet scenes with scripted input and checks flight, lasers, the tractor beam and
 * hold, ejecting, the recall home, shields and death, enemy fire, moving hazards and the boss
 * fight. Each test starts with Trip, which writes the new-game stats and any overrides to
 * PlayerPrefs before the planet loads, so the scene starts from those values. The helpers share
 * the ship's placement: Put moves it, Over sets it on the line from the origin through a target,
 * Quiet parks it far above, and Aim moves the mouse onto a target in screen space. Every test ends
 * with NoErrors.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlanetTests : GameTest
{
	/// <summary>A new game's stats (and the given ones) on a planet of radius 10, the ship at (0, 14).</summary>
	static void Trip(string scene, bool control, params object[] prefs)
	{
		Start("Main Menu");
		// Key and value pairs, read two at a time below, so each key must be a string followed by
		// an int. The prefs pairs are written second, so they overwrite these defaults.
		object[] stats = { "health", 5, "currentHealth", 5, "laserShot", 1, "cargo", 5, "countdown", 30 };
		foreach (object[] list in new[] { stats, prefs })
		{
			// An odd number of items makes list[i + 1] run past the end and throw.
			for (int i = 0; i < list.Length; i += 2) PlayerPrefs.SetInt((string)list[i], (int)list[i + 1]);
		}
		// The scene is loaded only after the prefs are set, so it reads them on load.
		Host.LoadScene(scene);
		// Four seconds outlast the start countdown. The first test shows it still reads 2 after
		// 1.5 seconds and the ship is targetable after 4.
		if (control) Run("wait 4");
	}

	static ShipStats Ship { get { return Get<ShipStats>("Player Ship"); } }

	static void Put(Vector3 at) { Find("Player Ship").transform.position = at; }

	static void Put(float x, float y) { Put(new Vector3(x, y, 0)); }

	/// <summary>
	/// The ship lands on the ray from the origin through the target, at that distance. For example,
	/// a target at (3, 4) with height 14 puts the ship at (8.4, 11.2). A target at the origin
	/// normalizes to zero and puts the ship there. The two frames let the move take effect before
	/// anything is aimed.
	/// </summary>
	static void Over(GameObject target, float height = 14)
	{
		Put(target.transform.position.normalized * height);
		Run("frames 2");
	}

	/// <summary>Far above the planet, where no walker wanders in and nothing shoots.</summary>
	static void Quiet() { Put(0, 40); }

	static void Aim(GameObject target)
	{
		// The main camera converts the target's world position to pixel coordinates for the mouse
		// command.
		Vector3 s = Camera.main.WorldToScreenPoint(target.transform.position);
		// Invariant formatting keeps a decimal point in the numbers, whatever the culture's
		// separator.
		Run(FormattableString.Invariant($"mouse {s.x} {s.y}"));
	}

	static GameObject Walker(string tag)
	{
		// Only objects whose parent is named Building count. First throws if there is no such
		// object.
		return Tagged(tag).First(g => g.transform.parent && g.transform.parent.name == "Building");
	}

	static GameObject[] Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag); }

	static int Pref(string key) { return PlayerPrefs.GetInt(key); }

	static GameObject[] All(string name) { return Host.Objects().Where(g => g.name == name).ToArray(); }

	/// <summary>
	/// Null when no object has that name.
	/// </summary>
	static GameObject Named(string name) { return All(name).FirstOrDefault(); }

	/// <summary>
	/// Only the first sentence of the planet's tutorial message is read.
	/// </summary>
	static string Said() { return Find("Blank Planet(Clone)").GetComponent<TutorialMessage>().textSentences[0]; }

	static string Anim(Component c) { return c.GetComponent<Animator>().runtimeAnimatorController.name; }

	static bool Falling(GameObject human) { return human.GetComponent<HumanMovement>().isFalling; }


	[Fact]
	public void CountdownGivesControlAndTheShipFlies()
	{
		// Without control the countdown is still running, so the ship's locked state can be
		// checked.
		Trip("Planet1", false);
		Transform ship = Find("Player Ship").transform;
		// D is held during the countdown, and the asserts below show the ship has not moved from
		// (0, 14).
		Run("down D", "wait 1.5");
		Assert.False(Ship.isTargetable);
		Assert.Equal("2", Get<Text>("Countdown").text);
		Assert.Equal(new Vector3(0, 14, 0), ship.position);
		// The arrow's angle is compared to one decimal place.
		Assert.Equal(90f, Find("Mothership Arrow").transform.eulerAngles.z, 1);
		Run("up D", "wait 2.5");
		Assert.True(Ship.isTargetable);
		Assert.False(Find("Countdown"));
		Vector3 a = ship.position;
		// The distance covered in 5 frames at the start is compared with 5 frames after 60 more of
		// thrust.
		Run("down D", "frames 5");
		Vector3 b = ship.position;
		Run("frames 60");
		Vector3 c = ship.position;
		Run("frames 5", "up D");
		// The later distance must be over ten times the first, so the ship accelerates rather than
		// moving at a fixed speed.
		Assert.True(Vector3.Distance(c, ship.position) > 10 * Vector3.Distance(a, b), "the speed built up");
		Vector3 d = ship.position;
		Run("frames 10");
		Assert.True(Vector3.Distance(d, ship.position) > 0.5f, "it coasts after release");
		// After another second it has stopped: positions taken half a second apart are equal.
		Run("wait 1");
		d = ship.position;
		Run("wait 0.5");
		Assert.Equal(d, ship.position);
		// ship.up points along the ship's position vector, that is, away from the origin.
		Assert.True(Vector3.Angle(ship.up, ship.position) < 1, "it faces the planet");
		Transform camera = Find("Main Camera").transform;
		// The camera follows the ship in x and y. Its z is ignored.
		Assert.Equal(ship.position, new Vector3(camera.position.x, camera.position.y, 0));
		Assert.Equal(ship.rotation.eulerAngles.z, camera.rotation.eulerAngles.z, 1);
		NoErrors();
	}

	[Fact]
	public void LasersKillACannonAndBombsNeedUnlocking()
	{
		Trip("Planet1", true);
		Cannon cannon = Named("Cannon").GetComponent<Cannon>();
		Over(cannon.gameObject);
		Aim(cannon.gameObject);
		// After 0.3 seconds of fire the cannon is at 2 health. After 0.4 seconds more it is at 0,
		// and the turrets counter reaches 1.
		Run("down Mouse0", "wait 0.3");
		Assert.Equal(2, cannon.health);
		Assert.Equal("Cannon Damaged", Anim(cannon));
		Run("wait 0.4", "up Mouse0");
		Assert.Equal(0, cannon.health);
		Assert.Equal("Cannon Death", Anim(cannon));
		Assert.Equal(1, Pref("turrets"));
		// Out of view during its death it is still removed.
		Quiet();
		Run("wait 1");
		Assert.False(cannon);
		GameObject red = Walker("Red");
		Over(red);
		Aim(red);
		Run("down Mouse0", "wait 0.5", "up Mouse0");
		Assert.False(red);
		Assert.Equal(1, Pref("redAliens"));
		// Right click drops no bomb before bombAvailable is set. Once set here mid-scene, one tap
		// yields as many bombs as bombShot, which is 2.
		Run("mouse 960 1080", "tap Mouse1", "frames 1");
		Assert.Empty(All("Bomb(Clone)"));
		PlayerPrefs.SetInt("bombAvailable", 1);
		PlayerPrefs.SetInt("bombShot", 2);
		Run("tap Mouse1", "frames 1");
		Assert.Equal(2, All("Bomb(Clone)").Length);
		NoErrors();
	}

	[Fact]
	public void LasersFireEveryFifthOfASecondNotWhileInvincibleAndHitWhatTheyReach()
	{
		// laserShot 3 makes each shot three lasers.
		Trip("Planet1", true, "laserShot", 3);
		// An enemy bullet in the way stops the laser, and is gone even when its trail is its only child.
		Quiet();
		// The bullet at (0, 43) sits 3 units above the parked ship at (0, 40), straight along the
		// aim to the top of the screen.
		GameObject bullet = UnityEngine.Object.Instantiate(Assets.Projectile, new Vector3(0, 43, 0), Quaternion.identity);
		UnityEngine.Object.Destroy(bullet.transform.Find("Burst").gameObject);
		Run("frames 2", "mouse 960 1080", "tap Mouse0", "wait 0.3");
		Assert.False(bullet);
		// Fewer than three lasers remain, so at least one of the triple shot stopped at the
		// bullet.
		Assert.True(Count("Laser") < 3);
		// After 3 seconds the old lasers are gone. Holding fire for 1 second at one volley per 0.2
		// seconds gives 5 volleys of 3, so 15 lasers in 3 distinct directions.
		Run("wait 3", "down Mouse0", "wait 1", "up Mouse0");
		GameObject[] lasers = Tagged("Laser");
		Assert.Equal(15, lasers.Length);
		Assert.Equal(3, lasers.Select(l => l.GetComponent<Rigidbody2D>().velocity.normalized.x.ToString("0.00")).Distinct().Count());
		Run("wait 3.1");
		// Lava touched at height 11 hurts the ship and leaves it invincible. While invincible,
		// holding fire produces no lasers.
		Over(Named("Lava"), 11);
		Assert.True(Ship.isInvincible);
		Run("down Mouse0", "wait 0.5", "up Mouse0");
		Assert.Equal(0, Count("Laser"));
		NoErrors();
	}

	static BeamControls Beam { get { return Get<BeamControls>("TractorBeam"); } }

	static string[] Cargo()
	{
		// Icon names in child order with the clone suffix removed, so "Blue Icon(Clone)" becomes
		// "Blue".
		return Find("Cargo Image Holder").transform.Cast<Transform>().Select(t => t.name.Replace(" Icon(Clone)", "")).ToArray();
	}

	/// <summary>
	/// The named walkers are put at (0, 37.5), 2.5 below the parked ship, and given a second to be
	/// beamed up. ToArray picks every walker before any of them is moved.
	/// </summary>
	static void Lift(params string[] tags)
	{
		Quiet();
		Run("frames 1");
		foreach (GameObject human in tags.Select(Walker).ToArray()) human.transform.position = new Vector3(0, 37.5f, 0);
		Run("wait 1");
	}

	[Fact]
	public void TheBeamTakesHumansIntoTheHoldUntilItIsFull()
	{
		// A hold of two places.
		Trip("Planet1", true, "cargo", 2);
		Run("tap Space");
		Assert.True(Beam.IsBeamActive());
		Lift("Blue");
		Lift("Yellow");
		Assert.Equal(new[] { "Blue", "Yellow" }, Cargo());
		Assert.Equal(2, Ship.currentCapacity);
		// Each lift adds 1 to its colour's counter.
		Assert.Equal(new[] { 1, 1, 3, 2 }, new[] { Pref("blue"), Pref("yellow"), Count("Blue"), Count("Yellow") });
		// Full: the beam went off, its hint shows once, and Space does nothing.
		Assert.False(Beam.IsBeamActive());
		Assert.Equal(1, Count("Conversation"));
		Assert.True(PlayerPrefsX.GetBool("shownBeamMessage"));
		Run("tap Space");
		Assert.False(Beam.IsBeamActive());
		NoErrors();
	}

	[Fact]
	public void ARedHumanHurtsAndOneLiftedIntoAFullHoldFallsToItsDeath()
	{
		// A hold of one place.
		Trip("Planet1", true, "cargo", 1);
		Run("tap Space");
		Lift("Red");
		// The red human costs 1 health (5 to 4) and takes no place in the hold.
		Assert.Equal(4, Ship.health);
		Assert.Equal(0, Ship.currentCapacity);
		// Two humans are lifted into one free place. One is taken and the beam switches off.
		Lift("Blue", "Yellow");
		Assert.Equal(1, Ship.currentCapacity);
		Assert.False(Beam.IsBeamActive());
		// Exactly one of the blue and yellow humans is falling.
		Assert.Single(Tagged("Blue").Concat(Tagged("Yellow")), Falling);
		Run("wait 3");
		// Three seconds later it has landed and counts as squished.
		Assert.Equal(new[] { 1, 3, 2 }, new[] { Pref("squishedHumans"), Count("Blue"), Count("Yellow") });
		NoErrors();
	}

	[Fact]
	public void EjectDropsBlueCargoFirstThenYellow()
	{
		Trip("Planet1", true);
		Run("tap Space");
		Lift("Yellow");
		Lift("Blue");
		Assert.Equal(new[] { "Yellow", "Blue" }, Cargo());
		// The beam is still on: the human dropped into it is not lifted again.
		Run("tap LeftShift", "frames 1");
		// Ejecting removes the last human lifted, the blue one, although the yellow one came
		// first.
		Assert.Equal(1, Ship.currentCapacity);
		Assert.True(Find("Blue Icon(Clone)").GetComponent<RotateScript>().enabled);
		Assert.Single(Tagged("Blue"), Falling);
		// Half a second later the icon has gone. The blue counter stays at 1, so ejecting does not
		// undo the lift count.
		Run("wait 0.5");
		Assert.Equal(new[] { "Yellow" }, Cargo());
		Assert.Equal(new[] { 1, 1 }, new[] { Ship.currentCapacity, Pref("blue") });
		// From the side of the planet the human falls toward it, not down past it.
		Run("tap Space");
		// (-14, 0) is level with the planet's centre, on its left side.
		Put(-14, 0);
		Run("tap LeftShift", "frames 1");
		Assert.Equal(0, Ship.currentCapacity);
		Assert.Single(Tagged("Yellow"), Falling);
		// With the hold already empty, the third eject changes nothing. After 3 seconds both
		// ejected humans have landed: squishedHumans is 2.
		Run("wait 0.5", "tap LeftShift", "wait 3");
		Assert.Equal(0, Ship.currentCapacity);
		Assert.Empty(Cargo());
		Assert.Equal(2, Pref("squishedHumans"));
		NoErrors();
	}

	[Fact]
	public void TheRecalledMothershipBeamTakesTheShipHome()
	{
		Trip("Planet1", true);
		Run("tap Space");
		Lift("Blue");
		Run("tap Space");
		Put(0, 14);
		// E calls the mothership. The message may be any of three sentences, so the regex accepts
		// each of them.
		Run("tap E", "frames 1");
		Assert.Matches("on our way|we’re coming|TV show", Said());
		Run("wait 5");
		Assert.True(Find("Mothership Beam"));
		// Once the beam has appeared, the ship soon stops being targetable and its health is saved
		// as currentHealth.
		Run("down D", "wait 1", "up D");
		Assert.False(Ship.isTargetable);
		Assert.Equal(Ship.health, Pref("currentHealth"));
		// The one blue human from the trip is banked in BlueHumans.
		Assert.Equal(new[] { 1, 0, 1, 5, 0, 1 }, new[] { "BlueHumans", "YellowHumans", "BlueExperience", "YellowExperience", "died", "daily" }.Select(Pref));
		Run("wait 1.5");
		Assert.Equal("Mothership", Application.loadedLevelName);
		NoErrors();
	}

	static void Hit(string hazard, float height)
	{
		// Over puts the ship into the hazard for two frames, and Quiet then pulls it away, so only
		// one touch happens.
		Over(Named(hazard), height);
		Quiet();
	}

	[Fact]
	public void HitsTakeTheShieldFirstItGrowsBackAndDeathReturnsToTheMothership()
	{
		Trip("Planet1", true, "shieldHealth", 1, "currentHealth", 1);
		// The first hit takes the single shield point. Health stays at 1.
		Hit("Lava", 11);
		Assert.Equal(new[] { 0, 1 }, new[] { Ship.shield, Ship.health });
		Run("wait 0.6");
		Assert.Equal(0, Find("Shield Holder").transform.childCount);
		Run("wait 0.5");
		// While the ship blinks, a second hit costs nothing.
		Assert.True(Get<SpriteRenderer>("Player Ship").color.a < 1, "it blinks");
		Hit("Lava", 11);
		Assert.Equal(1, Ship.health);
		// The shield grows back to 1 within 5 seconds and shows again. Five more seconds do not
		// raise it past 1.
		Run("wait 5");
		Assert.Equal(1, Ship.shield);
		Assert.Equal(1, Find("Shield Holder").transform.childCount);
		Run("wait 5");
		Assert.Equal(1, Ship.shield);
		// The crusher is touched at height 12. The hit 2.1 seconds later finds no shield and kills
		// the ship.
		Hit("Crusher", 12);
		Assert.Equal(new[] { 0, 1 }, new[] { Ship.shield, Ship.health });
		Run("wait 2.1");
		Hit("Crusher", 12);
		Assert.Equal(0, Ship.health);
		Assert.False(Get<SpriteRenderer>("Player Ship").enabled);
		Run("wait 1.1");
		Assert.Equal("Mothership", Application.loadedLevelName);
		// After a death, currentHealth is written back as 3.
		Assert.Equal(new[] { 1, 3 }, new[] { Pref("died"), Pref("currentHealth") });
		NoErrors();
	}

	[Fact]
	public void OnPlanet3AHitOverTheShieldCostsHealthTheLastDayHasNoRecallAndDeathEndsTheSave()
	{
		// countdown 1 makes this the last day. canContinue is set so that clearing it can be seen.
		Trip("Planet3", true, "shieldHealth", 1, "currentHealth", 2, "countdown", 1, "canContinue", 1);
		Quiet();
		Run("tap E", "wait 6");
		// On the last day the recall leaves the mothership beam inactive.
		Assert.False(Named("Mothership Beam").activeSelf);
		Run("tap Space");
		Lift("Red");
		// The red human takes both the shield point and the last health point.
		Assert.Equal(new[] { 0, 0 }, new[] { Ship.shield, Ship.health });
		Run("wait 1.1");
		Assert.Equal("Failure", Application.loadedLevelName);
		Assert.False(PlayerPrefsX.GetBool("canContinue"));
		NoErrors();
	}

	[Fact]
	public void RedHumansStopAndShootAtTheShipInView()
	{
		Trip("Planet1", true);
		// Walkers start in buildings as 3 blue, 2 yellow and 1 red.
		Assert.Equal(new[] { 3, 2, 1 }, new[] { "Blue", "Yellow", "Red" }.Select(t => Tagged(t).Count(h => h.transform.parent.name == "Building")));
		GameObject red = Walker("Red");
		// At height 16 over the red human it is in view. It stands still for 3 seconds and its
		// fire costs 1 health.
		Over(red, 16);
		Vector3 stand = red.transform.position;
		Run("wait 3");
		Assert.Equal(stand, red.transform.position);
		Assert.Equal(4, Ship.health);
		Quiet();
		Run("wait 3");
		// With the ship parked away, it walks again.
		Assert.NotEqual(stand, red.transform.position);
		// One that comes into view in the step in which the ship leaves does not go on shooting.
		red.transform.position = new Vector3(0, 37.5f, 0);
		Put(0, -40);
		Run("wait 3");
		// No repeating ShootBullet call is left running, and health is still 4.
		Assert.False(red.GetComponent<HumanMovement>().IsInvoking("ShootBullet"));
		Assert.Equal(4, Ship.health);
		NoErrors();
	}

	[Fact]
	public void CannonsFireOnlyAtAVisibleTargetableShipWithThePlanetsDamage()
	{
		// The expected-health array is indexed by planet number, so entries 0 and 3 are unused.
		// Starting from 5, planets 1, 2 and 4 end at 4, 3 and 2, so cannon damage is 1, 2 and 3.
		foreach (int planet in new[] { 1, 2, 4 })
		{
			Trip("Planet" + planet, false);
			Put(14, 2);
			// Without control the countdown is still on, so no bullet comes in the first 2.5
			// seconds.
			Run("wait 2.5");
			Assert.Equal(0, Count("Bullet"));
			Run("wait 2.9");
			Assert.Equal(new[] { 0, 4, 3, 0, 2 }[planet], Ship.health);
			Quiet();
			Run("wait 3");
			// Once the ship is out of view, the cannon's repeating fire is stopped.
			Assert.False(Named("Cannon").GetComponent<Cannon>().IsInvoking("FireBullet"));
		}
		NoErrors();
	}

	[Fact]
	public void HazardsMoveAndTheShieldFallsWithItsGenerators()
	{
		Trip("Planet1", false);
		Transform lava = Named("Lava").transform;
		Transform[] jaws = All("Crusher").Select(g => g.transform).ToArray();
		// 99 and 0 are starting values that any real minimum or maximum replaces.
		float highest = 0, lowestAfter = 99, narrowest = 99, widestAfter = 0;
		for (int i = 0; i < 500; i++)
		{
			Run("frames 1");
			float r = lava.position.magnitude, gap = Vector3.Distance(jaws[0].position, jaws[1].position) - 1;
			highest = Math.Max(highest, r);
			// The lowest point is only recorded once the lava has been above 11.5, so it measures
			// a fall after a rise. The crusher gap is tracked the same way after it closes below
			// 0.5.
			if (highest > 11.5f) lowestAfter = Math.Min(lowestAfter, r);
			narrowest = Math.Min(narrowest, gap);
			if (narrowest < 0.5f) widestAfter = Math.Max(widestAfter, gap);
		}
		Assert.True(lowestAfter < 10.5f, "the lava rose and fell");
		Assert.True(widestAfter > 2.5f, "the crusher closed and opened");
		planetshield dome = Named("Planet Shield").GetComponent<planetshield>();
		foreach (GameObject generator in All("Generator"))
		{
			Quiet();
			Run("wait 2.1");
			Over(generator);
			Aim(generator);
			Run("down Mouse0", "wait 0.7", "up Mouse0");
			// The dome stays up while any generator is left, including right after each one is
			// shot.
			Assert.True(dome.isActive);
		}
		Run("wait 1.1");
		Assert.False(dome.isActive);
		// After the last generator is destroyed, the dome turns off within 1.1 seconds and its
		// first child is hidden.
		Assert.False(dome.transform.GetChild(0).gameObject.activeSelf);
		NoErrors();
	}

	static HumanStats ReleaseBoss()
	{
		// Single throws unless exactly one bunker is the boss bunker.
		Bunker bunker = Tagged("Bunker").Select(b => b.GetComponent<Bunker>()).Single(b => b.isBossBunker);
		Over(bunker.gameObject);
		Aim(bunker.gameObject);
		Run("down Mouse0", "wait 0.7", "up Mouse0", "wait 0.3");
		Assert.False(bunker);
		// The boss is looked up by tag only after its bunker has been destroyed.
		return GameObject.FindGameObjectWithTag("Boss").GetComponent<HumanStats>();
	}

	/// <summary>Gives the boss that much health and shoots it once from above.</summary>
	static void ShootBoss(HumanStats boss, int health)
	{
		// Health and prevHealth are set together so that they agree before the shot.
		boss.health = boss.prevHealth = health;
		Quiet();
		Run("wait 2.1");
		Over(boss.gameObject, 12);
		Aim(boss.gameObject);
		Run("tap Mouse0", "wait 0.3");
	}

	[Fact]
	public void TheBossLeavesItsBunkerThenFightsInItsShipUntilVictory()
	{
		// currentHealth 90 keeps the ship alive through the fight.
		Trip("Planet3", true, "currentHealth", 90);
		HumanStats boss = ReleaseBoss();
		Assert.Contains("I have arrived", Said());
		// A shot from 1 health makes the boss flee and removes its health bar.
		ShootBoss(boss, 1);
		Assert.True(boss.GetComponent<HumanMovement>().isFleeing);
		Assert.False(Find("Boss Health Holder"));
		// At a building it flees to another and raises the turrets.
		boss.transform.position = Named("Building").transform.GetChild(0).position;
		Quiet();
		Run("wait 1");
		Assert.True(Find("Turret Holder"));
		Assert.Contains("TURRETS", Said());
		// After 15 seconds the boss is gone and its ship has taken its place.
		Run("wait 15");
		Assert.False(boss);
		BossShip ship = GameObject.FindGameObjectWithTag("BossShip").GetComponent<BossShip>();
		Assert.Contains("MYSELF", Said());
		ship.health = 1;
		Over(ship.gameObject, 16);
		Aim(ship.gameObject);
		Run("tap Mouse0", "wait 0.3");
		// A single shot leaves the ship at 1 health and the laser is gone, so the ship's shield
		// took it.
		Assert.Equal(new[] { 1, 0 }, new[] { ship.health, Count("Laser") });
		Quiet();
		// After 14.5 seconds the shield is off.
		Run("wait 14.5");
		Assert.False(ship.transform.Find("Shield").gameObject.activeSelf);
		Over(ship.gameObject, 16);
		Aim(ship.gameObject);
		Run("down Mouse0");
		// Fire is held for at most 25 frames, ending as soon as the ship is dying.
		for (int i = 0; i < 25 && !ship.isDying; i++) Run("frames 1");
		Assert.True(ship.isDying);
		Assert.True(Achieved(3) && Achieved(4) && Achieved(5));
		Run("up Mouse0", "wait 0.5");
		// The white flash is fully opaque, to one decimal place.
		Assert.Equal(1, Get<Image>("Explosion White").color.a, 1);
		Run("wait 1.5");
		Assert.Equal(3, All("Splat2(Clone)").Length);
		Run("wait 4.2");
		Assert.Equal("Victory", Application.loadedLevelName);
		Assert.False(PlayerPrefsX.GetBool("canContinue"));
		NoErrors();
	}

	[Fact]
	public void TheBossFleesAsItsHealthPasses15And10And5()
	{
		Trip("Planet3", true, "currentHealth", 90);
		HumanStats boss = ReleaseBoss();
		// The shots take the boss from 17 to 16, 16 to 15, 11 to 10 and 6 to 5. Only the first
		// does not make it flee, because it does not reach 15. The fleeing flag is cleared before
		// each shot so each one is judged alone.
		foreach (int health in new[] { 17, 16, 11, 6 })
		{
			boss.GetComponent<HumanMovement>().isFleeing = false;
			ShootBoss(boss, health);
			Assert.Equal(health - 1, boss.health);
			Assert.Equal(health != 17, boss.GetComponent<HumanMovement>().isFleeing);
		}
		// At 5 health the bar is between a fifth and three tenths full.
		Assert.InRange(Get<Image>("Boss Health Bar").fillAmount, 0.2f, 0.3f);
		NoErrors();

		// Without a health bar on the canvas the boss still dies of its last hit.
		Trip("Planet3", true, "currentHealth", 90);
		UnityEngine.Object.Destroy(Named("Boss Health Holder"));
		boss = ReleaseBoss();
		ShootBoss(boss, 1);
		Assert.True(boss.GetComponent<HumanMovement>().isFleeing);
		NoErrors();
	}
}
