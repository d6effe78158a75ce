/*
 * Builds every prefab and asset the game loads, once, through Register. Commands.Boot runs
 * Register inside Host.BuildAssets, so each object made here is marked an asset and is only copied
 * by Instantiate. Register fills the static fields and hands each object and its Resources path to
 * Prefab or Host.RegisterResource. The private builders (Bullet, Shot, Message, CargoIcon, Human,
 * Resource, BossShip) each return or register one configured object with its children. Explosion
 * and Projectile are read by later builders, so the order of Register's steps matters, and objects
 * given a null path are reached only through these fields and lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Blank placeholder prefabs and assets: each Resources path the scripts load, and the prefabs the
/// scenes' inspector fields point at, with the components and children the scripts use.
/// </summary>
public static class Assets
{
	/// <summary>
	/// Filled only by Register and null until it has run; every object here is an asset, so scenes
	/// work with copies made by Instantiate.
	/// </summary>
	public static GameObject Explosion, Projectile, Rocket, Laser, Bomb, Arrow, BlankMessage, BlankPlanetMessage;
	public static GameObject HealthChunk, ShieldChunk, BlueIcon, YellowIcon, BossHuman, ControlsImage;
	/// <summary>
	/// Humans holds ten walkers in a fixed order (four Blue, four Yellow, two Red) and Creatures
	/// holds eight (four Blue, then four Yellow), so an index alone picks a colour.
	/// </summary>
	public static List<GameObject> Humans, Creatures, Tutorials, BossTutorials;
	public static Texture2D ShootCursor, NormalCursor;

	public static void Register()
	{
		// Made first because Bullet, Shot and Human copy Explosion into the components they set up
		// when they run, so it must be assigned before them.
		Explosion = Prefab("Prefabs/Weapons/Explosion", Make("Explosion", null, 0, 0, null).Sprite().With<DestroyAfterTime>(d => d.timer = 1));
		// Projectile is the bullet Human gives every shooter, so it too must exist before the
		// Humans loop; Rocket is the seeking kind.
		Projectile = Prefab("Prefabs/Weapons/Projectile", Bullet("Projectile", false));
		Rocket = Prefab("Prefabs/Weapons/Projectile 2", Bullet("Projectile 2", true));
		// Laser and Bomb are the player's shots, the same shape and told apart by tag and by
		// damage, 1 against 3.
		Laser = Prefab(null, Shot("Laser", "Laser", 1));
		Bomb = Prefab(null, Shot("Bomb", "Untagged", 3));
		// Blood, UiSplat and Splat2 are reached only by their Resources path, so no field keeps
		// them.
		Prefab("Prefabs/DEATH/Blood", Make("Blood", null, 0, 0, null, typeof(ParticleSystem)).With<DestroyAfterTime>(d => d.timer = 1));
		Prefab("Prefabs/DEATH/UiSplat", UI("UiSplat", null, null, typeof(Image)).With<DestroyAfterTime>(d => d.timer = 1));
		Prefab("Prefabs/DEATH/Splat2", Make("Splat2", null, 0, 0, null).Sprite());
		Prefab("Prefabs/UI/Tooltips/Cannot Progress Tooltip", UI("Cannot Progress Tooltip", null, null, typeof(Tooltip)));
		Arrow = Prefab("Prefabs/UI/Tooltips/UI Arrow", UI("UI Arrow", null, "Arrow", typeof(Arrow), typeof(Image)));
		// The arrow's RectTransform is sized to 50 by 50 after the object is made.
		Arrow.Get<RectTransform>().sizeDelta = new Vector2(50, 50);
		BlankMessage = Prefab("Prefabs/UI/Tutorials/Blank", Message("Blank", false));
		BlankPlanetMessage = Prefab("Prefabs/UI/Tutorials/Blank Planet", Message("Blank Planet", false));
		Host.RegisterResource("Art/UI/BossBeaten", Asset<Sprite>("BossBeaten"));
		Host.RegisterResource("Prefabs/Audio/Main Music", Asset<AudioMixer>("Main Music"));
		Host.RegisterResource("Prefabs/Audio/Sound Effects", Asset<AudioMixer>("Sound Effects"));
		// Each track name is both the asset's name and the end of its path, e.g. "3 Planet One" is
		// registered at "Music/3 Planet One".
		string[] tracks = { "0 Intro", "1 Menu", "2 Mothership", "3 Planet One", "4 Planet Two", "5 Planet Four" };
		foreach (string track in tracks) Host.RegisterResource("Music/" + track, Asset<AudioClip>(track));
		foreach (string path in new[] { "Prefabs/Victory Prefabs/Blue Human", "Prefabs/Victory Prefabs/Yellow Human", "Prefabs/Victory Prefabs/Walking/Walking Human" })
		{
			// The object is named after the last part of its path, e.g. "Prefabs/Victory
			// Prefabs/Walking/Walking Human" gives "Walking Human", and its Animator is made
			// disabled.
			GameObject walker = Make(path.Substring(path.LastIndexOf('/') + 1), null, 0, 0, null, typeof(Animator), typeof(RandomStartAnimator)).Sprite();
			walker.Get<Animator>().enabled = false;
			Prefab(path, walker);
		}

		HealthChunk = Prefab(null, UI("Health Chunk", null, null, typeof(Image), typeof(FadeInUI)));
		ShieldChunk = Prefab(null, UI("Shield Chunk", null, null, typeof(Image), typeof(FadeInUI)));
		BlueIcon = Prefab(null, CargoIcon("Blue"));
		YellowIcon = Prefab(null, CargoIcon("Yellow"));
		ControlsImage = Prefab(null, UI("Controls Image", null, null, typeof(Image)));
		ShootCursor = Asset<Texture2D>("Crosshair");
		NormalCursor = Asset<Texture2D>("Pointer");
		// BossShip registers its own prefab by path and keeps no field.
		BossShip();
		Humans = new List<GameObject>();
		// The index goes into each name, so the ten come out as "Blue Human 0" through "Red Human
		// 9", each tagged with its colour.
		string[] types = { "Blue", "Blue", "Blue", "Blue", "Yellow", "Yellow", "Yellow", "Yellow", "Red", "Red" };
		for (int i = 0; i < types.Length; i++) Humans.Add(Prefab(null, Human(types[i] + " Human " + i, types[i], false)));
		// The boss is typed Red but tagged "Boss", and Human gives it 20 health.
		BossHuman = Prefab(null, Human("Boss", "Red", true));
		Creatures = new List<GameObject>();
		for (int i = 0; i < 8; i++) Creatures.Add(Prefab(null, Resource(i < 4 ? "Blue" : "Yellow")));
		// The order of this list is relied on: index 5 is "First Resource", so moving an entry
		// changes which one gets the tag below. Message splits each entry's sentences, highlights
		// and stops on "|".
		Tutorials = new List<GameObject>
		{
			Prefab(null, Message("Mothership Intro", true, "Welcome aboard.|These are the rooms of the ship.", "|Room")),
			Prefab(null, Message("Choosing Planet", true, "Pick a planet to visit.")),
			Prefab(null, Message("First Planet", false, "Humans walk out of the buildings.|Beam up the blue and yellow ones.|Red ones shoot back.", "Building|Blue+Yellow|Red")),
			Prefab(null, Message("First Defeat", true, "Your ship was destroyed.")),
			Prefab(null, Message("Mothership Tutorial", true, "Creatures you bring back level up these rooms.", "Room")),
			Prefab(null, Message("First Resource", true, "Drag a creature into a room.|Rooms level up with experience.", "Resource|", "Resource|")),
			Prefab(null, Message("Unlocked Bombs", false, "Right click drops a bomb.")),
		};
		// The tag HumanResource looks up to move this one on once a creature is used.
		Tutorials[5].tag = "Tutorial";
		// These boss messages have no sentences, so Message gives each of them empty highlight and
		// stop lists.
		BossTutorials = new List<GameObject>
		{
			Prefab(null, Message("Boss Tutorial Last Day", false, "Today the boss is here.")),
			Prefab(null, Message("Boss Tutorial", false, "The boss hides in a bunker.")),
		};
	}

	/// <summary>An enemy bullet: two children, the trail and its sound, that InstantiateExplosion walks.</summary>
	static GameObject Bullet(string name, bool seeking)
	{
		// Gravity scale 0 keeps the Rigidbody2D from pulling the bullet down; speed 5 and damage 1
		// are the same for both kinds.
		GameObject g = Make(name, null, 0, 0, "Bullet", typeof(Rigidbody2D)).Circle(0.2f, true).Sprite()
			.With<Bullet>(b => { b.explosion = Explosion; b.isSeeking = seeking; b.speed = 5; b.damage = 1; })
			.With<Rigidbody2D>(r => r.gravityScale = 0);
		// Trail is made before Burst, so it comes first among the children. The trail's sound
		// starts disabled and Burst starts inactive.
		Make("Trail", g.transform, 0, 0, null, typeof(ParticleSystem), typeof(AudioSource)).Get<AudioSource>().enabled = false;
		Make("Burst", g.transform, 0, 0, null, typeof(AudioSource)).Inactive();
		return g;
	}

	/// <summary>
	/// Unlike Bullet, this has no children and carries PlayerBullet with the given damage.
	/// </summary>
	static GameObject Shot(string name, string tag, int damage)
	{
		return Make(name, null, 0, 0, tag, typeof(Rigidbody2D)).Circle(0.2f, true).Sprite()
			.With<PlayerBullet>(b => { b.damage = damage; b.explosion = Explosion; })
			.With<Rigidbody2D>(r => r.gravityScale = 0);
	}

	/// <summary>
	/// A message box: sentences split on "|", with the tags to point at and the tags to stop at for
	/// each sentence in the same way. A blank message, whose one line is picked at Start, has none.
	/// </summary>
	public static GameObject Message(string name, bool uiTutorial, string sentences = null, string highlight = null, string stops = null)
	{
		// Portrait and Text are made as children, but only the Text label is handed to
		// TutorialMessage as its convoBox.
		GameObject g = UI(name, null, "Conversation", typeof(TutorialMessage), typeof(AudioSource));
		UI("Portrait", g.transform, null, typeof(Image));
		Text box = Label("Text", g.transform);
		// count comes from sentences alone, so highlight and stops are cut or padded to that
		// length. For example, "First Planet" has 3 sentences and 3 highlight entries, while
		// "Choosing Planet" has 1 sentence and no highlight, which gives [""].
		int count = sentences == null ? 0 : sentences.Split('|').Length;
		return g.With<TutorialMessage>(m =>
		{
			m.convoBox = box;
			m.isUiTutorial = uiTutorial;
			if (sentences != null) m.textSentences = List(sentences.Split('|'));
			m.gameObjectToHighlight = List(Pad(highlight, count));
			m.stopIfObjectExists = List(Pad(stops, count));
		});
	}

	/// <summary>
	/// Returns exactly count entries: entry i of the "|"-split list, or "" when the list is
	/// shorter, and extra entries are dropped. For example, Pad("|Room", 2) gives ["", "Room"], and
	/// Pad(null, 0) gives an empty array.
	/// </summary>
	static string[] Pad(string entries, int count)
	{
		string[] padded = new string[count];
		string[] given = (entries ?? "").Split('|');
		for (int i = 0; i < count; i++) padded[i] = i < given.Length ? given[i] : "";
		return padded;
	}

	static GameObject CargoIcon(string type)
	{
		GameObject g = UI(type + " Icon", null, null, typeof(Button), typeof(Image), typeof(RotateScript))
			.With<EjectHuman>(e => e.type = type);
		g.Get<RotateScript>().enabled = false;
		return g;
	}

	/// <summary>
	/// A walker: its body's parts fly apart on death (the first is removed), and the arm holder
	/// aims a red one's gun.
	/// </summary>
	static GameObject Human(string name, string type, bool boss)
	{
		// A boss is tagged "Boss" but keeps the type passed (Red), so for it the tag and
		// HumanMovement.type differ. Every walker's collider is a 0.6 by 1 box.
		GameObject g = Make(name, null, 0, 0, boss ? "Boss" : type, typeof(Animator), typeof(AudioSource)).Sprite().Box(0.6f, 1f, true);
		g.Get<Animator>().runtimeAnimatorController = Asset<RuntimeAnimatorController>("Walking");
		Transform body = Make("Body", g.transform, 0, 0, null).transform;
		// Head, Torso and Legs are made in this order under Body, with their FauxGravityBody and
		// DeathPunch turned off.
		foreach (string part in new[] { "Head", "Torso", "Legs" })
		{
			// Small enough to stay clear of the planet until it falls back on it.
			Make(part, body, 0, 0, null, typeof(FauxGravityBody), typeof(DeathPunch)).Sprite().Box(0.3f, 0.3f, true);
			// Find reaches the part just made by its name, and each name under Body is unique, so
			// the lookup cannot hit a sibling.
			body.Find(part).gameObject.Get<FauxGravityBody>().enabled = false;
			body.Find(part).gameObject.Get<DeathPunch>().enabled = false;
		}
		// The same arm holder and muzzle fill both the normal and the boss fields below, so either
		// kind of walker aims and shoots from them.
		GameObject arm = Make("Arm Holder (1)", body, 0, 0.3f, null);
		Make("Arm", arm.transform, 0.3f, 0.3f, null).Sprite();
		GameObject muzzle = Make("Shooting Position", arm.transform, 0.6f, 0.3f, null);
		// Health is 20 for the boss, 2 for a Red walker and 1 otherwise. Every walker gets
		// Projectile, damage 1, speed 10, minShootWait 1 and maxShootWait 3.
		return g.With<HumanMovement>(h =>
		{
			h.type = type;
			h.isBoss = boss;
			h.speed = 10;
			h.damage = 1;
			h.projectile = Projectile;
			h.shootingPosition = muzzle;
			h.bossShootingPosition = muzzle;
			h.armHolder = arm;
			h.bossArm = arm;
			h.deathAnimation = Explosion;
			h.minShootWait = 1;
			h.maxShootWait = 3;
			h.hurtAnim = Asset<RuntimeAnimatorController>("Hurt");
		}).With<HumanStats>(s => s.health = boss ? 20 : type == "Red" ? 2 : 1);
	}

	/// <summary>A creature in the mothership's prison, in screen pixels.</summary>
	static GameObject Resource(string type)
	{
		// The 40 by 60 box is in screen pixels, unlike the world-unit boxes of the walkers, and
		// the "Resource" tag marks each creature.
		GameObject g = UI(type + " Creature", null, "Resource", typeof(AudioSource), typeof(Image)).Box(40, 60, true)
			.With<HumanResource>(h => h.type = type);
		// Limbs is a grandchild: Body is made under the creature, and Limbs under Body.
		UI("Limbs", UI("Body", g.transform).transform);
		return g;
	}

	/// <summary>The boss ship and the children BossShip reaches by index and by name.</summary>
	static void BossShip()
	{
		// Health is 30, and facialAnims holds the calm face first and the angry one second.
		GameObject g = Make("BossShip", null, 0, 0, "BossShip", typeof(AudioSource)).Sprite().Circle(1.5f, true)
			.With<BossShip>(b =>
			{
				b.health = 30;
				b.facialAnims = List(Asset<Sprite>("Face Calm"), Asset<Sprite>("Face Angry"));
				b.deathAnim = Asset<RuntimeAnimatorController>("Boss Death");
			});
		// Keep these children in the order they are made, since BossShip reaches some by index:
		// Electricity, Explosions, Shield, Rocket Launcher, Boss (holding Face), then Damaged
		// Particles.
		Make("Electricity", g.transform, 0, 0, null, typeof(AudioSource)).Sprite();
		GameObject explosions = Make("Explosions", g.transform, 0, 0, null, typeof(AudioSource));
		// The pieces shown at its death fall and splat on the planet.
		for (int i = 0; i < 3; i++)
		{
			// The three pieces sit at x -1, 0 and 1 (i - 1) under Explosions and start inactive.
			Make("Explosion " + i, explosions.transform, i - 1, 0, null).Sprite().Box(0.5f, 0.5f, true)
				.With<Rigidbody2D>().With<BossHitFloor>().Inactive();
		}
		Make("Shield", g.transform, 0, 0, null).Sprite();
		Make("Rocket Launcher", g.transform, 0, -1, null, typeof(AudioSource)).Sprite();
		GameObject face = Make("Boss", g.transform, 0, 0, null).Sprite();
		Make("Face", face.transform, 0, 0, null).Sprite();
		Make("Damaged Particles", g.transform, 0, 0, null, typeof(ParticleSystem)).Inactive();
		Prefab("Prefabs/Humans/BossShip", g);
	}
}
