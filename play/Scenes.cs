/*
 * Registers a builder for each scene name with Host. Each builder makes the scene's objects
 * through the Build helpers. Most builders finish the same way: a canvas, the menu holder, the
 * shared service objects, and last the screen fade. Planet scenes add the planet, its buildings,
 * the ship, the camera and UI, and then either Planet3's boss pieces or the shield, lava and
 * crusher hazards. The creation order is chosen on purpose in several places, because scripts find
 * objects by child index or must start before others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds each scene the code loads with just the objects its scripts look up, by the names, tags,
/// child positions and inspector fields they use. World scenes are in world units around the
/// planet; menus and the mothership are in screen pixels.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The conversation scenes chain by naming their next scene. Intro leads to Mothership. Victory
	/// leads through Victory Part 2 to Main Menu. Failure leads through Failure 2 and Failure 3 to
	/// Main Menu.
	/// </summary>
	public static void Register()
	{
		// Splashscreen and Main Menu share one builder, so they get the same objects.
		Host.RegisterScene("Splashscreen", Menu);
		Host.RegisterScene("Main Menu", Menu);
		Host.RegisterScene("Intro", () => Conversation("Mothership", "Our planet is dying.|Bring us humans."));
		Host.RegisterScene("Victory", () => Conversation("Victory Part 2", "The boss is beaten!"));
		Host.RegisterScene("Victory Part 2", () => Conversation("Main Menu", "The humans are ours."));
		Host.RegisterScene("Failure", () => Conversation("Failure 2", "The ship is lost."));
		Host.RegisterScene("Failure 2", () => Conversation("Failure 3", "The boss wins."));
		Host.RegisterScene("Failure 3", () => Conversation("Main Menu", "Try again."));
		Host.RegisterScene("Mothership", Mothership);
		Host.RegisterScene("PlanetSelect", PlanetSelect);
		for (int i = 1; i <= 4; i++)
		{
			// The lambda runs later, when the scene is built, and a for loop shares one variable
			// across iterations. Without this copy, every lambda would read i after the loop had
			// ended (5) and ask for Planet(5).
			int number = i;
			Host.RegisterScene("Planet" + i, () => Planet(number));
		}
	}

	// ------------------------------------------------------------------ shared pieces

	/// <summary>The objects kept or looked up in every scene; copies of the kept ones remove themselves.</summary>
	static void Services()
	{
		// These objects have no parent and carry tags, because other scripts find them by tag.
		Make("Music", null, 0, 0, "Music", typeof(AudioSource), typeof(MusicController));
		Make("TutorialObject", null, 0, 0, "TutorialManager").With<TutorialController>(t =>
		{
			t.tutorials = Assets.Tutorials;
			t.bosstutorials = Assets.BossTutorials;
		});
		Make("Rebindable Manager", null, 0, 0, "ControlsManager", typeof(RebindableData));
		Make("Achievement Holder", null, 0, 0, "Achievements", typeof(SteamScript));
		// A null tag leaves the object's default tag unchanged.
		Make("Cursor Manager", null, 0, 0, null).With<CursorManager>(c =>
		{
			c.shootCursor = Assets.ShootCursor;
			c.normalCursor = Assets.NormalCursor;
		});
	}

	/// <summary>
	/// Only canvases built with mothership true get a MothershipScript. isMothership is true only
	/// while the loaded level is named "Mothership", so Conversation and PlanetSelect canvases
	/// carry the script with it false.
	/// </summary>
	static Transform Canvas(bool mothership, string tag = null)
	{
		GameObject canvas = UI("Canvas", null, tag);
		if (mothership) canvas.With<MothershipScript>(m => m.isMothership = Application.loadedLevelName == "Mothership");
		return canvas.transform;
	}

	/// <summary>The screen fade, made last so that it draws over the rest of the canvas.</summary>
	static void Fade(Transform canvas)
	{
		UI("Fade", canvas, null, typeof(Image)).With<Fade>(f => f.isFadingIn = true);
	}

	/// <summary>
	/// The menu: child 0 is the pause panel (holding the option menus when there are any), then the
	/// confirmation dialog and the new-game choice.
	/// </summary>
	static GameObject MenuHolder(Transform canvas, Action<Transform> options = null)
	{
		// Pause Menu is made first so that it becomes child 0, and options fill it before the
		// dialog and choice are added after it.
		GameObject holder = UI("Menu Holder", canvas, null, typeof(MainMenu));
		GameObject pause = UI("Pause Menu", holder.transform).Inactive();
		if (options != null) options(pause.transform);
		GameObject dialog = UI("Complete Option", holder.transform).Inactive();
		Text title = Label("Title", dialog.transform);
		dialog.With<MenuOption>(o => o.titleText = title);
		GameObject choice = UI("Tutorial Choice", holder.transform).Inactive();
		// With finds the MainMenu added when the holder was made, rather than adding a second one.
		return holder.With<MainMenu>(m => { m.completeOption = dialog.Get<MenuOption>(); m.tutorialMessage = choice; });
	}

	// ------------------------------------------------------------------ menus

	static void Menu()
	{
		Transform canvas = Canvas(false);
		MenuHolder(canvas, pause =>
		{
			Transform audio = UI("Audio Menu", pause).Inactive().transform;
			foreach (string key in new[] { "Main Music", "Sound Effects", "Master Volume" })
			{
				// AudioSetter reaches each slider as group/panel/third child/first child.
				Transform panel = UI("Panel", UI(key + " Group", audio).transform).transform;
				// Label, Value, then Slider Holder, in this order. That makes Slider Holder the
				// panel's third child, and the slider its first child.
				Label("Label", panel, key);
				Label("Value", panel);
				GameObject slider = UI(key + " Slider", UI("Slider Holder", panel).transform, null, typeof(Slider));
				// The lambda runs at once inside With, so it reads this iteration's key and
				// slider.
				slider.With<AudioSetting>(s => { s.key = key; s.slider = slider.Get<Slider>(); });
			}
			Transform controls = UI("Controls Menu", pause).Inactive().transform;
			Transform keys = UI("Key Holder", controls).transform;
			// keyNumber is each input's index in this array, so reordering it renumbers the keys:
			// "up" is 0 and "mothership" is 8.
			string[] inputs = { "up", "down", "left", "right", "shoot laser", "drop bomb", "eject", "beam toggle", "mothership" };
			for (int i = 0; i < inputs.Length; i++)
			{
				// Controls reads row/panel/second child/first child; Keybinding its own first child.
				Transform panel = UI("Panel", UI(inputs[i] + " Row", keys).transform).transform;
				// The label comes first so that the key button becomes the panel's second child.
				Label("Label", panel, inputs[i]);
				GameObject button = UI(inputs[i] + " Key", panel, null, typeof(Button));
				Label("Key Text", button.transform);
				int number = i;
				button.With<Keybinding>(k => { k.keyName = inputs[number]; k.keyNumber = number; });
			}
			// Controls sits on the canvas, outside the inactive pause menu, and reaches the rows
			// through keyHolder.
			UI("Controls", canvas, null, typeof(Controls)).With<Controls>(c => c.keyHolder = keys.gameObject);
			Transform video = UI("Video Settings Menu", pause).Inactive().transform;
			// Each dropdown sets exactly one VideoSetting flag, and its options keep the order
			// listed, so index 0 is the first string.
			Dropdown("Resolution", video, s => s.isResolution = true, "1920 x 1080", "1600 x 900", "1366 x 768", "1360 x 768", "1280 x 720", "1176 x 664");
			Dropdown("Screen Mode", video, s => s.isScreenSetting = true, "fullscreen", "windowed");
			Dropdown("Text Speed", video, s => s.isTextSetting = true, "Default", "Instant");
		});
		UI("Boss Tooltip", canvas).Inactive();
		UI("Continue", canvas, null, typeof(Button));
		UI("AudioSetter", canvas, null, typeof(AudioSetter));
		// Services comes before Fade, so the fade stays the canvas's last child.
		Services();
		Fade(canvas);
	}

	/// <summary>
	/// The type argument of With is inferred from role as VideoSetting. Since the object has none
	/// yet, With adds one and then runs role on it.
	/// </summary>
	static void Dropdown(string name, Transform parent, Action<VideoSetting> role, params string[] options)
	{
		GameObject g = UI(name, parent, null, typeof(Dropdown));
		foreach (string option in options) g.Get<Dropdown>().options.Add(new Dropdown.OptionData(option));
		g.With(role);
	}

	/// <summary>An intro or ending: one conversation that loads the next scene when it is done.</summary>
	static void Conversation(string next, string sentences)
	{
		// Made before the canvas so that it starts first: it clears the countdown that the
		// canvas's MothershipScript reads.
		GameObject talk = Assets.Message("Conversation", true, sentences);
		// When the conversation finishes, it loads the next scene named by next.
		talk.With<TutorialMessage>(m => { m.loadLevelWhenFinished = true; m.levelToLoadName = next; });
		Transform canvas = Canvas(true);
		// The conversation is parented to the canvas without keeping world position, so it keeps
		// its local placement.
		talk.transform.SetParent(canvas, false);
		// LeftPos and RightPos sit 8 units either side of the centre, level with the human spawner
		// at y -3. The spawner waits 2 (delay).
		Make("LeftPos", null, -8, -3, null);
		Make("RightPos", null, 8, -3, null);
		Make("Human Spawner", null, 0, -3, null).With<HumanUiSpawner>(h => h.delay = 2);
		Make("ENDGAME", null, 0, 0, null, typeof(ENDGAME));
		// The skip hint, hidden until the conversation shows it; E then skips.
		Label("Skip", canvas, "Press E to skip").enabled = false;
		// No options are passed, so the pause menu here is empty.
		MenuHolder(canvas);
		Services();
		Fade(canvas);
	}

	/// <summary>
	/// The planet selection scene holds only the shared pieces: a canvas with a MothershipScript,
	/// the menu, the services and the fade.
	/// </summary>
	static void PlanetSelect()
	{
		Transform canvas = Canvas(true);
		MenuHolder(canvas);
		Services();
		Fade(canvas);
	}

	// ------------------------------------------------------------------ the mothership, in pixels

	static void Mothership()
	{
		Transform canvas = Canvas(true);
		// UI Holder is made by UI, so its transform is a RectTransform; Zoom later relies on that
		// cast.
		Transform ui = UI("UI Holder", canvas).transform;
		Transform prison = UI("Prison", ui).transform;
		UI("Prison Walk Location", prison);
		// The prison bounds run from x 400 to 1000. The walls at 350 and 1050 sit just outside
		// them, all at y 300.
		Marker("Prison xMin", ui, 400, 300);
		Marker("Prison xMax", ui, 1000, 300);
		Marker("Prison yPos", ui, 700, 300);
		Marker("LWall", ui, 350, 300);
		Marker("RWall", ui, 1050, 300);

		// The bay's trigger box is 300 by 200, matching the size of the room boxes.
		GameObject bay = Marker("Docking Bay", ui, 1500, 300).Box(300, 200, true).With<AudioSource>();
		GameObject repair = UI("Repair Holder", bay.transform);
		UI("Repair Health Button", repair.transform, null, typeof(Button)).Inactive();
		UI("Close Repair Button", repair.transform, null, typeof(Button)).Inactive();
		GameObject repairButton = UI("Repair Button", bay.transform, null, typeof(Button));
		Text resources = Label("Resource Text", bay.transform), health = Label("Ship Health Text", bay.transform);
		bay.With<DockingBay>(d =>
		{
			d.resourceText = resources;
			d.shipHealthText = health;
			d.repairUIHolder = repair;
			d.repairButton = repairButton;
		});

		// The rooms sit in a row at y 800, at x = 300 + 450·i: 300, 750, 1200 and 1650.
		string[] rooms = { "Weapons and Shields", "Health", "Capacity", "Planets" };
		for (int i = 0; i < rooms.Length; i++)
		{
			// The Planets room has 3 levels; each other room has 10.
			int levels = rooms[i] == "Planets" ? 3 : 10;
			GameObject room = Marker(rooms[i], ui, 300 + 450 * i, 800, "Room").Box(300, 200, true).With<AudioSource>();
			Transform info = UI("Info", room.transform).Inactive().transform;
			Text level = Label("Level", info), xp = Label("Xp", info), desc = Label("Description", info);
			Image bar = UI("Xp Bar", info, null, typeof(Image)).Get<Image>();
			List<int> requirements = new List<int>();
			List<string> descriptions = new List<string>();
			for (int l = 0; l < levels; l++)
			{
				// The requirement for index l is 10 times the l-th triangular number. The division
				// is exact because l(l+1) is even. This gives 0, 10, 30, 60, and so on up to 450
				// for l = 9.
				requirements.Add(10 * l * (l + 1) / 2);
				descriptions.Add(rooms[i] + " level " + (l + 1));
			}
			room.With<RoomInformation>(r =>
			{
				// The setup runs immediately inside With, so rooms[i] is read while i still names
				// this room.
				r.roomName = rooms[i];
				r.levelRequirements = requirements;
				r.levelDescriptions = descriptions;
				r.levelText = level;
				r.xpText = xp;
				r.levelDesc = desc;
				r.xpBarImage = bar;
				// The bay already got its DockingBay above, so this reference is set.
				r.dockingInfo = bay.Get<DockingBay>();
			});
		}

		GameObject vendor = UI("Vendor Holder", ui);
		Label("Blue Price", vendor.transform);
		Label("Gold Price", vendor.transform);
		GameObject finale = UI("FinaleCountdown", canvas, null, typeof(Text), typeof(AudioSource), typeof(FinaleCountdown));
		UI("Warning", finale.transform, null, typeof(AudioSource));
		UI("Depart Button", canvas, "Depart Button", typeof(Button));
		Transform icons = UI("Ship Icons", canvas).transform;
		// The bay's balance is read under the key DockingBay.UpdateUI saves just before it refreshes the icons.
		foreach (string key in new[] { "currentHealth", "health", "cargo", "laserShot", "shieldHealth", "bombShot", "planetsAvail", "Docking Bayresources" })
		{
			// Each icon is a Text tagged "Ship Icons" whose ShipStatInterface holds its key.
			UI(key + " Icon", icons, "Ship Icons", typeof(Text)).With<ShipStatInterface>(s => s.key = key);
		}
		// Zoom is limited to 0.5 to 1.5 with sensitivity 5. The cast holds because UI makes a
		// RectTransform the object's first component.
		Make("Zoom", null, 0, 0, null).With<Zoom>(z =>
		{
			z.minZoom = 0.5f;
			z.maxZoom = 1.5f;
			z.sensitivity = 5;
			z.uiHolder = (RectTransform)ui;
		});
		Make("SpawnHumanCargo", null, 0, 0, null).With<SpawnHumanCargo>(s => s.humans = Assets.Creatures);
		MenuHolder(canvas);
		Services();
		Fade(canvas);
	}

	/// <summary>
	/// A marker is first placed inside its parent by UI, and then moved by assigning its world
	/// position. So the pixel values given are world coordinates.
	/// </summary>
	static GameObject Marker(string name, Transform parent, float x, float y, string tag = null)
	{
		GameObject g = UI(name, parent, tag);
		g.transform.position = new Vector3(x, y, 0);
		return g;
	}

	// ------------------------------------------------------------------ planets, in world units

	/// <summary>
	/// A planet of radius 10 at the origin with the ship above it; hazards sit on the far side,
	/// out of the camera's first view. Planet3 holds the boss instead of the shield, lava and
	/// crushers.
	/// </summary>
	static void Planet(int number)
	{
		// Only Planet3 is the boss planet; Planet1, Planet2 and Planet4 get the hazards.
		bool boss = number == 3;
		// Every planet is named "Planet (1)" and tagged Planet. It has a trigger circle of radius
		// 10 at the origin.
		GameObject planet = Make("Planet (1)", null, 0, 0, "Planet").Sprite().Circle(10, true);
		Transform p = planet.transform;
		Make("Centre", null, 0, 0, null);
		// The buildings stand at 10.5, half a unit above the surface. Those at 60, 90 and 120
		// degrees face the ship, and the one at 200 degrees faces away.
		foreach (float angle in new[] { 90f, 60f, 120f, 200f })
		{
			GameObject building = Surface("Building", p, angle, 10.5f, "Building", typeof(BuildingSpawner)).Sprite().Box(1.5f, 1.5f, true);
			// Make sets the world position before SetParent keeps it, so each Spawner sits exactly
			// on its building.
			Make("Spawner", building.transform, building.transform.position.x, building.transform.position.y, null);
		}
		Make("Human Spawner", null, 0, 0, null).With<HumanSpawner>(h =>
		{
			h.maxBlue = 3;
			h.maxYellow = 2;
			h.maxRed = 1;
			h.humans = Assets.Humans;
		});

		// The ship before its canvas: Unity sets no order between their Starts.
		GameObject ship = Ship(p);
		Transform canvas = Canvas(false, "UI Canvas");
		// The camera starts on the ship at (0, 14) with an orthographic half-height of 8.
		Make("Main Camera", null, 0, 14, "MainCamera", typeof(Animator)).With<Camera>(c => c.orthographicSize = 8).With<CameraMovement>();
		Make("World Canvas", null, 0, 0, null);
		// The Mothership Beam starts inactive at (6, 14), under a tagged holder that stays active.
		GameObject beamHolder = Make("Ship Beam Holder", null, 6, 14, "MothershipBeam");
		Make("Mothership Beam", beamHolder.transform, 6, 14, null, typeof(MothershipBeam)).Box(2, 3, true).Inactive();

		Transform health = UI("Health Holder", canvas).transform, shield = UI("Shield Holder", canvas).transform;
		Transform cargo = UI("Cargo Image Holder", canvas, "CargoHolder").transform;
		canvas.gameObject.With<ShipUI>(u =>
		{
			u.healthParts = new List<Image>();
			u.shieldParts = new List<Image>();
			u.healthChunkImage = Assets.HealthChunk.Get<Image>();
			u.shieldChunkImage = Assets.ShieldChunk.Get<Image>();
			u.healthHolder = (RectTransform)health;
			u.shieldHolder = (RectTransform)shield;
			u.cargoHolder = (RectTransform)cargo;
			u.blueMan = Assets.BlueIcon.Get<Button>();
			u.yellowMan = Assets.YellowIcon.Get<Button>();
		});
		UI("Countdown", canvas, null, typeof(Text), typeof(Countdown));
		UI("Mothership Arrow", canvas, null, typeof(LookAtMothership));

		// The two cannons stand on opposite sides, at 0 and 180 degrees.
		Cannon("Cannon", p, 0f, false);
		Cannon("Cannon", p, 180f, false);
		if (boss) BossPieces(p, canvas);
		else
		{
			// One bunker stands at 250 degrees, on the far side.
			Surface("Bunker", p, 250f, 10.5f, "Bunker").Sprite().Box(1.5f, 1.5f, true).With<Animator>()
				.With<Bunker>(b => { b.health = 3; b.explosion = Assets.Explosion; });
			Hazards(p);
		}
		MenuHolder(canvas);
		Services();
		// The white flash starts fully transparent, so it is invisible until something changes its
		// colour.
		Make("Explosion White", canvas, 0, 0, null, typeof(Image)).Get<Image>().color = Color.clear;
		Fade(canvas);
	}

	/// <summary>An object on or above the planet's surface at an angle (degrees from the +x axis).</summary>
	static GameObject Surface(string name, Transform planet, float angle, float height, string tag, params Type[] components)
	{
		// For example, angle 90 and height 10.5 give (0, 10.5) with rotation 0. Angle 0 gives
		// (10.5, 0) with rotation -90.
		float r = angle * Mathf.Deg2Rad;
		GameObject g = Make(name, planet, Mathf.Cos(r) * height, Mathf.Sin(r) * height, tag, components);
		// Turning by angle - 90 points the object's local +y away from the planet's centre.
		g.transform.rotation = Quaternion.Euler(0, 0, angle - 90);
		return g;
	}

	/// <summary>
	/// The player's ship. Children: 0 hover effect, 1 tractor beam (its child 0 is where humans are
	/// lifted to, child 1 the light shown while it is on), 2 and 3 sounds, 4 the damage smoke.
	/// </summary>
	static GameObject Ship(Transform planet)
	{
		// The ship starts 4 units above the surface at (0, 14). Its box is solid, not a trigger.
		GameObject ship = Make("Player Ship", null, 0, 14, "Player", typeof(Animator), typeof(AudioSource)).Sprite().Box(1.5f, 1f, false);
		// The children's creation order sets their indices: hover 0, beam 1, shoot sound 2, warp
		// sound 3, smoke 4.
		Make("ShipHoverAnim0017", ship.transform, 0, 13.6f, null).Sprite();
		GameObject beam = Make("TractorBeam", ship.transform, 0, 12, "Beam", typeof(Animator)).Box(2, 4, true).With<BeamControls>(b =>
			b.animations = List(Asset<RuntimeAnimatorController>("Beam Off"), Asset<RuntimeAnimatorController>("Beam On")));
		// Beam Top is made first so that it becomes the beam's child 0; Beam Light becomes child
		// 1.
		Make("Beam Top", beam.transform, 0, 13.5f, null);
		Make("Beam Light", beam.transform, 0, 12, null).Sprite().Inactive();
		GameObject shoot = Make("Shoot Sound", ship.transform, 0, 14, null, typeof(AudioSource));
		GameObject warp = Make("Warp Sound", ship.transform, 0, 14, null, typeof(AudioSource));
		Make("Damage Smoke", ship.transform, 0, 14, null, typeof(ParticleSystem)).Inactive();
		return ship.With<ShipStats>(s =>
		{
			s.damagedAnim = Asset<RuntimeAnimatorController>("Ship Damaged");
			s.invincibleAnim = Asset<RuntimeAnimatorController>("Ship Invincible");
			// Three weapon slots are set, and only the first is on.
			s.hasWeapon = List(true, false, false);
			s.shieldDelay = 5;
			s.invincibleDelay = 2;
		}).With<ShipControls>(c =>
		{
			c.beam = beam;
			c.shootSound = shoot.Get<AudioSource>();
			c.warpSound = warp.Get<AudioSource>();
		}).With<ShipMovement>(m =>
		{
			m.planet = planet.gameObject;
			m.maxX = 10;
			m.maxY = 3;
		}).With<PlayerLaser>(l => l.laser = Assets.Laser).With<PlayerBomb>(b => b.bomb = Assets.Bomb);
	}

	static GameObject Cannon(string name, Transform parent, float angle, bool generator)
	{
		// The generator flag switches the tag between Generator and Cannon, so shield generators
		// reuse the cannon build.
		GameObject cannon = Surface(name, parent, angle, 10.5f, generator ? "Generator" : "Cannon", typeof(Animator), typeof(AudioSource))
			.Sprite().Box(1, 1, true);
		// The joint is made at the cannon's own world position and kept there as its child.
		GameObject joint = Make("Joint", cannon.transform, cannon.transform.position.x, cannon.transform.position.y, null).Sprite();
		return cannon.With<Cannon>(c =>
		{
			c.health = 3;
			c.canFire = true;
			c.cannonJoint = joint;
			c.projectile = Assets.Projectile;
			c.isGenerator = generator;
			c.damagedAnim = Asset<RuntimeAnimatorController>("Cannon Damaged");
			c.deathAnim = Asset<RuntimeAnimatorController>("Cannon Death");
		});
	}

	/// <summary>On the far side: a shielded dome with its two generators, a lava spurt and a crusher.</summary>
	static void Hazards(Transform p)
	{
		// The shield dome sits at 270 degrees on the surface itself (height 10), with radius 2.5.
		GameObject shield = Surface("Planet Shield", p, 270f, 10f, "Shield", typeof(Animator)).Sprite().Circle(2.5f, true);
		Make("Shield Glow", shield.transform, shield.transform.position.x, shield.transform.position.y, null).Sprite();
		// The generators stand at 300 and 320 degrees, beside the dome, and the shield lists them.
		GameObject left = Cannon("Generator", p, 300f, true), right = Cannon("Generator", p, 320f, true);
		shield.With<planetshield>(s =>
		{
			s.generators = List(left, right);
			s.anima = Asset<RuntimeAnimatorController>("Shield Down");
		});

		GameObject lava = Surface("Lava", p, 225f, 10f, "Lava", typeof(AudioSource), typeof(Animator)).Sprite().Box(1, 2, true);
		Make("Spray", lava.transform, lava.transform.position.x, lava.transform.position.y, null).Sprite().Inactive();
		// Both points share the lava's angle. Start is on the surface at 10 and end is at 12, so
		// the spurt travels 2 units outward.
		GameObject start = Surface("Lava Start", p, 225f, 10f, null), end = Surface("Lava End", p, 225f, 12f, null);
		lava.With<LavaSpurt>(l =>
		{
			l.startPoint = start;
			l.endPoint = end;
			l.timeTakenDuringLerp = 1;
			l.timerMin = 2;
			l.timerMax = 4;
			l.idleAnim = Asset<RuntimeAnimatorController>("Lava Idle");
			l.flowingAnim = Asset<RuntimeAnimatorController>("Lava Flowing");
		});

		// The jaws close along the world's y axis, where their bounds are about their size, so they
		// meet at the thin middle before they turn back.
		GameObject middle = Surface("Crusher Middle", p, 180f, 12f, null).Box(0.1f, 0.1f, true);
		// The jaws sit 10 degrees either side of the middle at 180 degrees, 12 units out. Their
		// boxes are solid, not triggers.
		GameObject jawA = Surface("Crusher", p, 170f, 12f, "Undestroyable").Sprite().Box(1, 1, false);
		GameObject jawB = Surface("Crusher", p, 190f, 12f, "Undestroyable").Sprite().Box(1, 1, false);
		jawA.With<Crusher>(c => { c.middle = middle; c.speed = 2; });
		jawB.With<Crusher>(c => { c.middle = middle; c.speed = 2; });
		// The middle gets the colliders of both jaws.
		middle.With<CrusherMiddle>(c => c.smashCols = List(jawA.Get<BoxCollider2D>(), jawB.Get<BoxCollider2D>()));
	}

	/// <summary>Planet3: bunkers that hide the boss, the turrets it raises, the boss ship's nodes and health bar.</summary>
	static void BossPieces(Transform p, Transform canvas)
	{
		// Three bunkers stand at 210, 240 and 270 degrees; only the first is the boss checker.
		for (int i = 0; i < 3; i++)
		{
			int index = i;
			Surface("Bunker", p, 210f + 30f * i, 10.5f, "Bunker").Sprite().Box(1.5f, 1.5f, true).With<Animator>().With<Bunker>(b =>
			{
				b.health = 3;
				b.explosion = Assets.Explosion;
				b.boss = Assets.BossHuman;
				b.isBossChecker = index == 0;
			});
		}
		// The turrets start inactive and at zero scale under their holder.
		GameObject turrets = Make("Turret Holder", p, 0, 0, null).Inactive();
		turrets.transform.localScale = Vector3.zero;
		Cannon("Turret", turrets.transform, 45f, false);
		Cannon("Turret", turrets.transform, 135f, false);
		List<GameObject> nodes = new List<GameObject>();
		// Six nodes form a circle of radius 15 at 60-degree steps. They have no parent, so they
		// stay at the world root.
		for (int i = 0; i < 6; i++) nodes.Add(Surface("Node " + i, null, 60f * i, 15f, "Node", typeof(Node)));
		for (int i = 0; i < 6; i++)
		{
			int index = i;
			// Each node's neighbours are the previous and next in the ring. For example, node 0
			// links to 5 and 1, and node 5 links to 4 and 0.
			nodes[i].With<Node>(n => n.closestNodes = List(nodes[(index + 5) % 6], nodes[(index + 1) % 6]));
		}
		// The boss health bar starts hidden. Its children are made in order Frame, Background,
		// Bar.
		GameObject bar = UI("Boss Health Holder", canvas).Inactive();
		UI("Frame", bar.transform);
		UI("Background", bar.transform);
		UI("Boss Health Bar", bar.transform, null, typeof(Image));
	}
}
