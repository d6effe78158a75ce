/*
 * Drives the game's menus through scripted runs and checks scenes, saved PlayerPrefs, audio
 * levels, key bindings and the music object. Each test starts a scene, sends input and messages as
 * text lines through Run or Ok, asserts on the objects and prefs that result, and ends with
 * NoErrors. Restart saves the current PlayerPrefs to a temporary file and boots again from it, so
 * a test can check what survives a second launch. The small helpers read the current music track,
 * a mixer parameter and the rebindable key labels in their on-screen order.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Tracks are compared by clip name, such as "1 Menu", on the AudioSource of the object named
	/// Music.
	/// </summary>
	static string Clip() { return Find("Music").GetComponent<AudioSource>().clip.name; }

	/// <summary>
	/// Loads the mixer asset from Resources under Prefabs/Audio and reads one of its float
	/// parameters, such as musicVol.
	/// </summary>
	static float Mixer(string mixer, string name)
	{
		float value;
		((AudioMixer)Resources.Load("Prefabs/Audio/" + mixer, typeof(AudioMixer))).GetFloat(name, out value);
		return value;
	}

	/// <summary>
	/// One label per bindable slot, in the menu's order, joined by commas, so that a whole binding
	/// table compares as a single string.
	/// </summary>
	static string Keys() { return string.Join(",", Get<Controls>("Controls").buttonTexts.Select(t => t.text)); }

	/// <summary>Runs the lines and checks that no button or control threw.</summary>
	static string Ok(params string[] lines)
	{
		// Any exception text in the output fails the test at once, before later asserts can hide
		// the cause; the output is returned so a caller can check more.
		string output = Run(lines);
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	/// <summary>A second start of the game on the PlayerPrefs the first one saved.</summary>
	static void Restart(string scene)
	{
		// The fixed temp file is deleted first, so nothing from an earlier test is read.
		// UsePrefsFile comes before Save, so the prefs set so far go to that file, and Boot then
		// starts the scene on it.
		string file = Path.Combine(Path.GetTempPath(), "MenuTests.prefs");
		File.Delete(file);
		Host.UsePrefsFile(file);
		PlayerPrefs.Save();
		Commands.Boot(scene, file);
	}

	/// <summary>
	/// The splash holds for about three seconds. At 2.5 s it is still showing, with the fade about
	/// half done, and 0.6 s later the main menu is loaded and playing "1 Menu".
	/// </summary>
	[Fact]
	public void SplashFadesIntoTheMainMenuWithTheMenuTrack()
	{
		Start("Splashscreen");
		Run("wait 2.5");
		Assert.Equal("Splashscreen", Application.loadedLevelName);
		Assert.InRange(Get<Image>("Fade").color.a, 0.4f, 0.6f);
		Run("wait 0.6");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Assert.Equal("1 Menu", Clip());
		NoErrors();
	}

	/// <summary>
	/// LoadIntro true starts a new game with the tutorial: countdown 30, health, currentHealth and
	/// cargo 5, laserShot 1, canContinue set, and every tutorial flag true. LoadMothership false
	/// gives the same fresh countdown and canContinue but clears all the flags.
	/// </summary>
	[Fact]
	public void NewGameLoadsWithFreshStatsAndTutorialFlags()
	{
		Start("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" ShowTutorialMessage");
		Assert.True(Find("Tutorial Choice"));
		Ok("send \"Menu Holder\" LoadIntro true", "wait 1.1");
		Assert.Equal("Intro", Application.loadedLevelName);
		Assert.Equal(new[] { 30, 5, 5, 5, 1, 1 }, new[] { "countdown", "health", "currentHealth", "cargo", "laserShot", "canContinue" }.Select(k => PlayerPrefs.GetInt(k)));
		string[] flags = { "mothershipIntro", "choosingPlanet", "firstPlanet", "mothershipTutorial", "firstDefeat", "firstResource", "unlockedBombs" };
		Assert.All(flags, f => Assert.True(PlayerPrefsX.GetBool(f)));
		NoErrors();

		Start("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" LoadMothership false", "wait 1.1");
		Assert.Equal("Mothership", Application.loadedLevelName);
		Assert.All(flags, f => Assert.False(PlayerPrefsX.GetBool(f)));
		Assert.Equal(30, PlayerPrefs.GetInt("countdown"));
		Assert.True(PlayerPrefsX.GetBool("canContinue"));
		NoErrors();
	}

	/// <summary>
	/// A load made from a planet keeps the countdown of 12, while the same LoadLevel sent from the
	/// main menu resets it to the fresh 30.
	/// </summary>
	[Fact]
	public void OnlyLoadsFromTheMainMenuStartFreshStats()
	{
		Start("Planet1");
		PlayerPrefs.SetInt("countdown", 12);
		Ok("wait 0.1", "send \"Menu Holder\" LoadLevel PlanetSelect", "wait 1.1");
		Assert.Equal("PlanetSelect", Application.loadedLevelName);
		Assert.Equal(12, PlayerPrefs.GetInt("countdown"));

		Start("Main Menu");
		PlayerPrefs.SetInt("countdown", 12);
		Ok("wait 0.1", "send \"Menu Holder\" LoadLevel PlanetSelect", "wait 1.1");
		Assert.Equal(30, PlayerPrefs.GetInt("countdown"));
		NoErrors();
	}

	/// <summary>
	/// Without a save, the Continue button is not interactable, and ContinueGame leaves the main
	/// menu in place even after 1.5 s. Starting a game through LoadMothership saves, so after
	/// Restart ContinueGame reaches the Mothership and keeps the countdown 12 and health 7 set just
	/// before.
	/// </summary>
	[Fact]
	public void ContinueNeedsASaveAndKeepsItsStats()
	{
		Start("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" ContinueGame Mothership", "wait 1.5");
		Assert.False(Get<Button>("Continue").interactable);
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Ok("send \"Menu Holder\" LoadMothership false", "wait 1.1");

		Restart("Main Menu");
		PlayerPrefs.SetInt("countdown", 12);
		PlayerPrefs.SetInt("health", 7);
		Ok("wait 0.1", "send \"Menu Holder\" ContinueGame Mothership", "wait 1.1");
		Assert.Equal("Mothership", Application.loadedLevelName);
		Assert.Equal(12, PlayerPrefs.GetInt("countdown"));
		Assert.Equal(7, PlayerPrefs.GetInt("health"));
		NoErrors();
	}

	/// <summary>
	/// Continuing into Planet1 gives fresh stats even with canContinue set: the countdown is 30 and
	/// health drops from 7 back to 5. Two hits of 10 on Planet3 end in the Failure scene, and after
	/// a second launch Continue is no longer interactable.
	/// </summary>
	[Fact]
	public void ContinueStartsFreshAfterAFinishedRunAndIsOffAfterAFailure()
	{
		Start("Main Menu");
		PlayerPrefsX.SetBool("canContinue", true);
		PlayerPrefs.SetInt("health", 7);
		Ok("wait 0.1", "send \"Menu Holder\" ContinueGame Planet1", "wait 1.1");
		Assert.Equal("Planet1", Application.loadedLevelName);
		Assert.Equal(30, PlayerPrefs.GetInt("countdown"));
		Assert.Equal(5, PlayerPrefs.GetInt("health"));

		Start("Planet3");
		PlayerPrefsX.SetBool("canContinue", true);
		Ok("wait 4", "send \"Player Ship\" TakeDamage 10", "wait 0.5", "send \"Player Ship\" TakeDamage 10", "wait 1.5");
		Assert.Equal("Failure", Application.loadedLevelName);
		Restart("Main Menu");
		Ok("wait 0.1");
		Assert.False(Get<Button>("Continue").interactable);
		NoErrors();
	}

	/// <summary>
	/// Options toggles the pause menu and switches the cursor between Pointer and Crosshair.
	/// ResumeGame closes the menu and sets timeScale back from 0 to 1. Exit only asks; the quit
	/// request is made when the Complete Option dialog is accepted.
	/// </summary>
	[Fact]
	public void PauseMenuOpensItsMenusAndExitQuits()
	{
		Start("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" Options");
		Assert.True(Find("Pause Menu"));
		Assert.Equal("Pointer", Host.CursorTexture.name);
		Ok("send \"Menu Holder\" Options");
		Assert.False(Find("Pause Menu"));
		Assert.Equal("Crosshair", Host.CursorTexture.name);
		Ok("send \"Menu Holder\" Options", "send \"Menu Holder\" LoadAudio", "send \"Menu Holder\" LoadControls", "send \"Menu Holder\" LoadVideoOptions");
		Assert.True(Find("Audio Menu") && Find("Controls Menu") && Find("Video Settings Menu"));
		Time.timeScale = 0;
		Ok("send \"Menu Holder\" ResumeGame");
		Assert.False(Find("Pause Menu"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Crosshair", Host.CursorTexture.name);
		Ok("send \"Menu Holder\" Exit");
		Assert.Equal("Are you sure you want to exit the game?", Get<Text>("Title").text);
		Assert.False(Host.QuitRequested);
		Ok("send \"Menu Holder\" AcceptTooltip @\"Complete Option\"");
		Assert.True(Host.QuitRequested);
		NoErrors();
	}

	/// <summary>
	/// CloseOptionTooltip dismisses the exit question. With the three submenus open and a key
	/// changed, HideControlsMenu asks "Are you sure?". Accepting that closes all three submenus but
	/// leaves the pause menu and does not quit, so AcceptTooltip acts on whichever question is
	/// shown.
	/// </summary>
	[Fact]
	public void DialogsLoadCloseAndCloseOptionsAndSmallButtonsWork()
	{
		Start("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" Exit", "send \"Menu Holder\" CloseOptionTooltip @\"Complete Option\"");
		Assert.False(Find("Complete Option"));
		Ok("send \"Menu Holder\" Options", "send \"Menu Holder\" LoadAudio", "send \"Menu Holder\" LoadVideoOptions",
			"send \"Menu Holder\" LoadControls", "send Controls SetKey @\"up Key\"", "tap L", "send Controls HideControlsMenu @\"Controls Menu\"");
		Assert.Equal("Are you sure?", Get<Text>("Title").text);
		Ok("send \"Menu Holder\" AcceptTooltip @\"Complete Option\"");
		Assert.False(Find("Audio Menu") || Find("Controls Menu") || Find("Video Settings Menu") || Find("Complete Option"));
		Assert.True(Find("Pause Menu"));
		Assert.False(Host.QuitRequested);

		Ok("send \"Menu Holder\" ToggleShowBossTooltip @\"Boss Tooltip\"");
		Assert.True(Find("Boss Tooltip"));
		Ok("send \"Menu Holder\" ToggleShowBossTooltip @\"Boss Tooltip\"", "send \"Menu Holder\" SetCountdown 7");
		Assert.False(Find("Boss Tooltip"));
		Assert.Equal(7, PlayerPrefs.GetInt("countdown"));
		// ResetAchievements clears an achievement unlocked just before; the check reads it back
		// through Steamworks under the name ACH_3.
		bool achieved;
		Ok("send \"Achievement Holder\" UnlockAchi 3", "send \"Menu Holder\" ResetAchievements");
		Steamworks.SteamUserStats.GetAchievement("ACH_3", out achieved);
		Assert.False(achieved);

		// A level load from the pause menu also waits on a question: after 1.5 s the main menu is
		// still loaded, and only accepting goes on to PlanetSelect.
		Ok("send \"Menu Holder\" Exit", "send \"Menu Holder\" LoadLevel PlanetSelect");
		Assert.Equal("Return to the Main Menu?", Get<Text>("Title").text);
		Ok("wait 1.5");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Ok("send \"Menu Holder\" AcceptTooltip @\"Complete Option\"", "wait 1.1");
		Assert.Equal("PlanetSelect", Application.loadedLevelName);
		Assert.False(Host.QuitRequested);
		NoErrors();
	}

	/// <summary>
	/// Each level defaults to 50. The expected mixer values fit a line of 0.15 per step that
	/// reaches 0 at 100, so 50 gives -7.5 and 80 gives -3, but 0 is expected at -80 rather than
	/// -15. The master level maps to AudioListener.volume as value / 100, so 50 gives 0.5 and 30
	/// gives 0.3.
	/// </summary>
	[Fact]
	public void AudioLevelsAreSavedAppliedAndReset()
	{
		Start("Main Menu");
		Ok("wait 0.1");
		Assert.Equal(new[] { 50, 50, 50 }, new[] { "Main Music", "Sound Effects", "Master Volume" }.Select(k => PlayerPrefs.GetInt(k)));
		Assert.Equal(-7.5f, Mixer("Main Music", "musicVol"), 3);
		Assert.Equal(-7.5f, Mixer("Sound Effects", "effectVolume"), 3);
		Assert.Equal(0.5f, AudioListener.volume, 3);
		Ok("send \"Menu Holder\" Options", "send \"Menu Holder\" LoadAudio", "wait 0.1",
			"set \"Main Music Slider\" Slider.value 80", "send \"Main Music Slider\" SaveValue",
			"set \"Sound Effects Slider\" Slider.value 0", "send \"Sound Effects Slider\" SaveValue",
			"set \"Master Volume Slider\" Slider.value 30", "send \"Master Volume Slider\" SaveValue");
		Assert.Equal(80, PlayerPrefs.GetInt("Main Music"));

		// After a second launch, the saved levels are applied before any menu opens, and the music
		// slider shows 80 again once the audio menu loads.
		Restart("Main Menu");
		Ok("wait 0.1");
		Assert.Equal(-3f, Mixer("Main Music", "musicVol"), 3);
		Assert.Equal(-80f, Mixer("Sound Effects", "effectVolume"), 3);
		Assert.Equal(0.3f, AudioListener.volume, 3);
		Ok("send \"Menu Holder\" Options", "send \"Menu Holder\" LoadAudio", "wait 0.1");
		Assert.Equal(80f, Get<Slider>("Main Music Slider").value);
		// SetDefaultValues puts every slider back to 50 and reapplies the mixer, so the sound
		// effects return from -80 to -7.5.
		Ok("send AudioSetter SetDefaultValues @\"Audio Menu\"");
		Assert.All(new[] { "Main Music Slider", "Sound Effects Slider", "Master Volume Slider" }, s => Assert.Equal(50f, Get<Slider>(s).value));
		Assert.Equal(-7.5f, Mixer("Sound Effects", "effectVolume"), 3);
		NoErrors();
	}

	[Fact]
	public void RebindingAKeyIsSavedAndUsedByTheShip()
	{
		Start("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" Options", "send \"Menu Holder\" LoadControls", "wait 0.1");
		Assert.Equal("W,S,A,D,left click,right click,LeftShift,Space,E", Keys());
		// Binding an input that another slot holds clears that slot. Eject takes right click
		// (Mouse1), and the slot that had it shows None. Then up takes L from the right slot,
		// which also becomes None.
		Ok("send Controls SetKey @\"right Key\"", "tap L", "send Controls SetKey @\"eject Key\"", "tap Mouse1");
		Assert.Equal("W,S,A,L,left click,None,right click,Space,E", Keys());
		Ok("send Controls SetKey @\"up Key\"", "tap L");
		Assert.Equal("L,S,A,None,left click,None,right click,Space,E", Keys());
		// With a change pending, HideControlsMenu leaves the menu open behind a Complete Option
		// question, and accepting it closes the menu.
		Ok("send Controls HideControlsMenu @\"Controls Menu\"");
		Assert.True(Find("Controls Menu"));
		Ok("send \"Menu Holder\" AcceptTooltip @\"Complete Option\"");
		Assert.False(Find("Controls Menu"));

		// After a second launch on Planet1, holding L for a second must lift the ship by more than
		// one unit, so the new up binding was saved and is read by the ship.
		Restart("Planet1");
		float y = Find("Player Ship").transform.position.y;
		Ok("wait 4", "down L", "wait 1", "up L");
		Assert.True(Find("Player Ship").transform.position.y > y + 1, "the ship moved up with L");
		NoErrors();
	}

	/// <summary>
	/// Closing an unchanged controls menu asks nothing. Binding D to the left slot and then calling
	/// ResetControls brings back the default labels, and slot 2 of RebindableData holds KeyCode.A
	/// again.
	/// </summary>
	[Fact]
	public void ResetControlsRestoresDefaultsAndAnUnchangedMenuClosesAtOnce()
	{
		Start("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" Options", "send \"Menu Holder\" LoadControls", "wait 0.1");
		Ok("send Controls HideControlsMenu @\"Controls Menu\"");
		Assert.False(Find("Controls Menu") || Find("Complete Option"));
		Ok("send \"Menu Holder\" LoadControls", "send Controls SetKey @\"left Key\"", "tap D", "send Controls ResetControls");
		Assert.Equal("W,S,A,D,left click,right click,LeftShift,Space,E", Keys());
		Assert.Equal(KeyCode.A, Get<RebindableData>("Rebindable Manager").GetCurrentKeys()[2].input);
		// The changed menu asks first; HideMenu then closes it.
		Ok("send Controls HideControlsMenu @\"Controls Menu\"", "send Controls HideMenu");
		Assert.False(Find("Controls Menu"));
		NoErrors();
	}

	/// <summary>
	/// Resolution option 4 gives 1280 by 720 and screen mode option 1 gives a window, and neither
	/// marks the controls menu as changed. A text speed change does mark it and stores "Instant"
	/// under the text key; with that speed the intro's first line is shown whole after 1.2 s.
	/// </summary>
	[Fact]
	public void VideoAndTextSettingsApply()
	{
		Start("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" Options", "send \"Menu Holder\" LoadVideoOptions", "wait 0.1",
			"set Resolution Dropdown.value 4", "send Resolution SetResolution", "set \"Screen Mode\" Dropdown.value 1", "send \"Screen Mode\" SetScreenSetting");
		Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
		Assert.False(Screen.fullScreen);
		Assert.False(Get<Controls>("Controls").anythingChanged);
		Ok("set \"Text Speed\" Dropdown.value 1", "send \"Text Speed\" SaveElement");
		Assert.Equal("Instant", PlayerPrefs.GetString("text"));
		Assert.True(Get<Controls>("Controls").anythingChanged);
		Ok("send Resolution SaveElement");
		Ok("send \"Menu Holder\" LoadIntro false", "wait 1.2");
		Assert.Equal("Our planet is dying.", Get<TutorialMessage>("Conversation").convoBox.text);

		// After a second launch, the text speed dropdown reads 1 from the prefs. ResetValue sets
		// it to 0, and after the same 1.2 s the line is then only partly typed, fewer than 10
		// letters.
		Restart("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" Options", "send \"Menu Holder\" LoadVideoOptions", "wait 0.1");
		Assert.Equal(1, Get<Dropdown>("Text Speed").value);
		Ok("send \"Text Speed\" ResetValue");
		Assert.Equal(0, Get<Dropdown>("Text Speed").value);
		Ok("send \"Menu Holder\" LoadIntro false", "wait 1.2");
		string typed = Get<TutorialMessage>("Conversation").convoBox.text;
		Assert.True(typed.Length > 0 && typed.Length < 10, "Default types letter by letter: " + typed);
		NoErrors();
	}

	/// <summary>
	/// The music fades in during the intro load, with volume between 0.3 and 0.7 after 0.5 s, and
	/// then plays "0 Intro". Clicking through the intro, at most eight times, reaches the
	/// Mothership with its track at full volume and a single object tagged Music.
	/// </summary>
	[Fact]
	public void OneMusicObjectFollowsTheGameAndEachLoaderPicksItsTrack()
	{
		Start("Main Menu");
		Ok("wait 0.1", "send \"Menu Holder\" LoadIntro false", "wait 0.5");
		Assert.InRange(Find("Music").GetComponent<AudioSource>().volume, 0.3f, 0.7f);
		Ok("wait 0.7");
		Assert.Equal("0 Intro", Clip());
		for (int i = 0; i < 8 && Application.loadedLevelName == "Intro"; i++) Ok("tap Mouse0", "wait 1.5");
		Assert.Equal("Mothership", Application.loadedLevelName);
		Ok("wait 1");
		Assert.Equal("2 Mothership", Clip());
		Assert.Equal(1f, Find("Music").GetComponent<AudioSource>().volume, 2);
		Assert.Single(GameObject.FindGameObjectsWithTag("Music"));

		// Each planet loaded from PlanetSelect switches the same music object to its own track;
		// planetsAvail 3 opens Planet4 as well.
		foreach (var trip in new[] { ("Planet1", "3 Planet One"), ("Planet2", "4 Planet Two"), ("Planet4", "5 Planet Four") })
		{
			Start("PlanetSelect");
			PlayerPrefs.SetInt("planetsAvail", 3);
			Ok("wait 0.1", "send Canvas LoadLevel " + trip.Item1, "wait 2.2");
			Assert.Equal(trip.Item1, Application.loadedLevelName);
			Assert.Equal(trip.Item2, Clip());
		}
		// Losing on Planet4, the last of the trips, returns to the Mothership and its track, while
		// the same two hits on Planet3 lead to the Failure scene.
		Ok("wait 4", "send \"Player Ship\" TakeDamage 10", "wait 0.5", "send \"Player Ship\" TakeDamage 10", "wait 2.5");
		Assert.Equal("Mothership", Application.loadedLevelName);
		Assert.Equal("2 Mothership", Clip());
		NoErrors();
	}

	/// <summary>
	/// Loads from the menu holder pick a track for the scene they load: Planet3 and Failure get "0
	/// Intro", Victory gets "1 Menu" and PlanetSelect gets "2 Mothership". The loop ends in
	/// Failure. Clicking through to "Failure 3" fades the music to 0, and once the main menu is
	/// back it plays "1 Menu" at full volume.
	/// </summary>
	[Fact]
	public void MenuLoadsPickTracksAndTheFailureEndingFadesOut()
	{
		foreach (var load in new[] { ("Planet3", "0 Intro"), ("Victory", "1 Menu"), ("PlanetSelect", "2 Mothership"), ("Failure", "0 Intro") })
		{
			Start("Planet1");
			Ok("wait 0.1", "send \"Menu Holder\" LoadLevel " + load.Item1, "wait 2.2");
			Assert.Equal(load.Item1, Application.loadedLevelName);
			Assert.Equal(load.Item2, Clip());
		}
		for (int i = 0; i < 8 && Application.loadedLevelName != "Failure 3"; i++) Ok("tap Mouse0", "wait 1.5");
		Assert.Equal(0f, Find("Music").GetComponent<AudioSource>().volume, 2);
		for (int i = 0; i < 8 && Application.loadedLevelName != "Main Menu"; i++) Ok("tap Mouse0", "wait 1.5");
		Ok("wait 1.5");
		Assert.Equal("1 Menu", Clip());
		Assert.Equal(1f, Find("Music").GetComponent<AudioSource>().volume, 2);
		NoErrors();
	}
}
