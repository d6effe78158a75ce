/*
 * Drives the menus and scene changes. Each load path stores the target scene in nextLevel, often
 * switches the music track, fades the screen to black through Fade and loads the scene one second
 * later. Progress lives in PlayerPrefs, and SetNewStats writes the starting values of a fresh run.
 * A shared MenuOption dialog asks for confirmation, and its flags tell AcceptTooltip whether to
 * load, quit or close open option menus.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
	/// <summary>
	/// Found by name in Start; every load path calls StartLerping on it, so the scene must contain
	/// an object named Fade.
	/// </summary>
	Fade fadeScript;
	/// <summary>
	/// Set when a transition starts and read a second later by LoadLevelDelayed or
	/// ContinueGameDelayed, including when AcceptTooltip confirms a load.
	/// </summary>
	string nextLevel;
	
	public MenuOption completeOption;
	
	public GameObject tutorialMessage;
	
	void Start () {
		fadeScript = GameObject.Find("Fade").GetComponent<Fade>();
		
		// The splash screen waits two seconds and then moves on to the main menu.
		if (Application.loadedLevelName.Equals("Splashscreen")) {
			Invoke ("LoadMainMenu", 2f);
		}
		
		if (Application.loadedLevelName.Equals("Main Menu")) {
			// Continue stays disabled when the flag was never saved or is false.
			if (!PlayerPrefs.HasKey("canContinue") || !PlayerPrefsX.GetBool("canContinue")) {
				GameObject.Find("Continue").GetComponent<Button>().interactable = false;
			}
		}
		
		// Counters are only seeded when the turrets key is absent, so saved counts survive later
		// starts.
		SetAchievementSaves();
	}
	
	public void SetCountdown (int day) {
		PlayerPrefs.SetInt("countdown", day);
	}
	
	public void ResetAchievements () {
		// Passing true also clears the player's achievements, not only the stats.
		Steamworks.SteamUserStats.ResetAllStats(true);
	}
	
	void SetAchievementSaves () {
		if (!PlayerPrefs.HasKey("turrets")) {
			PlayerPrefs.SetInt("turrets", 0);
			PlayerPrefs.SetInt("redAliens", 0);
			PlayerPrefs.SetInt("squishedHumans", 0);
			PlayerPrefs.SetInt("turrets", 0);
			PlayerPrefs.SetInt("blue", 0);
			PlayerPrefs.SetInt("yellow", 0);
		}
	}
	
	void LoadMainMenu () {
		if (GameObject.FindGameObjectWithTag("Music")) {
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 1;
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
			// Track 1 is selected, the music fades out and the track starts a second later.
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1f);
		}
		
		nextLevel = "Main Menu";
		
		fadeScript.StartLerping(Color.black);
		// The one-second delay matches Fade's one-second lerp, so the scene changes once the
		// screen is black.
		Invoke ("LoadLevelDelayed", 1f);
	}
	
	public void LoadLevel (string levelName) {
		// While the confirmation dialog is visible, this call only re-titles it as a loader and
		// stores the scene; the load then waits for AcceptTooltip.
		if (completeOption && completeOption.gameObject.activeSelf) {
			completeOption.gameObject.SetActive(true);
			completeOption.SetTitleText("Return to the Main Menu?");
			completeOption.isLoader = true;
			completeOption.closesOptions = false;
			completeOption.isExiter = false;
			nextLevel = levelName;
		}
		else {
			// Menu and Victory use track 1, PlanetSelect track 2, Planet3 and Failure track 0; any
			// other name keeps the current music.
			if (levelName == "Main Menu" || levelName == "Victory") {
				GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 1;
				GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
				GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1f);
			}
			if (levelName == "PlanetSelect") {
				GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 2;
				GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
				GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1f);
			}
			if (levelName == "Planet3" || levelName == "Failure") {
				GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 0;
				GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
				GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1f);
			}
			
			nextLevel = levelName;
			
			// A paused game has timeScale 0, which would stop both the FixedUpdate fade and the
			// scaled-time Invoke.
			Time.timeScale = 1f;
			fadeScript.StartLerping(Color.black);
			Invoke ("LoadLevelDelayed", 1f);
		}
	}
	
	public void ShowTutorialMessage () {
		tutorialMessage.SetActive(true);
	}
	
	public void ToggleShowBossTooltip (GameObject tooltip) {
		if (tooltip.activeSelf) {
			tooltip.SetActive(false);
		}
		else {
			tooltip.SetActive(true);
		}
	}
	
	/// <summary>
	/// Starts a new game through the Intro scene, writing the tutorial choice to all seven tutorial
	/// flags and marking the save as continuable.
	/// </summary>
	public void LoadIntro(bool tutorial){
		GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 0;
		GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
		GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1f);
		
		nextLevel = "Intro";
		
		Time.timeScale = 1f;
		fadeScript.StartLerping(Color.black);
		Invoke ("LoadLevelDelayed", 1f);
		
		tutorialMessage.SetActive(false);
		
		PlayerPrefsX.SetBool("mothershipIntro", tutorial);
		PlayerPrefsX.SetBool("choosingPlanet", tutorial);
		PlayerPrefsX.SetBool("firstPlanet", tutorial);
		PlayerPrefsX.SetBool("mothershipTutorial", tutorial);
		PlayerPrefsX.SetBool("firstDefeat", tutorial);
		PlayerPrefsX.SetBool("firstResource", tutorial);
		PlayerPrefsX.SetBool("unlockedBombs", tutorial);
		
		PlayerPrefsX.SetBool("canContinue", true);
		
		GameObject.Find("TutorialObject").GetComponent<TutorialController>().ResetTutorials();
		
		// This is set after ResetTutorials, so the intro flag is true whatever the tutorial
		// choice.
		GameObject.Find("TutorialObject").GetComponent<TutorialController>().mothershipIntro = true;
	}
	
	/// <summary>
	/// Same as LoadIntro except that it goes to the Mothership scene on track 2 and leaves
	/// canContinue untouched.
	/// </summary>
	public void LoadMothership (bool tutorial) {
		GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 2;
		GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
		GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1f);
		
		nextLevel = "Mothership";
		
		Time.timeScale = 1f;
		fadeScript.StartLerping(Color.black);
		Invoke ("LoadLevelDelayed", 1f);
		
		tutorialMessage.SetActive(false);
		
		PlayerPrefsX.SetBool("mothershipIntro", tutorial);
		PlayerPrefsX.SetBool("choosingPlanet", tutorial);
		PlayerPrefsX.SetBool("firstPlanet", tutorial);
		PlayerPrefsX.SetBool("mothershipTutorial", tutorial);
		PlayerPrefsX.SetBool("firstDefeat", tutorial);
		PlayerPrefsX.SetBool("firstResource", tutorial);
		PlayerPrefsX.SetBool("unlockedBombs", tutorial);
		
		GameObject.Find("TutorialObject").GetComponent<TutorialController>().ResetTutorials();
		
		GameObject.Find("TutorialObject").GetComponent<TutorialController>().mothershipIntro = true;
	}
	
	/// <summary>
	/// Hides the first child, the menu panel, and restores normal time and the shooting cursor.
	/// </summary>
	public void ResumeGame () {
		GameObject.Find("Cursor Manager").GetComponent<CursorManager>().SetCursorShoot();
		
		transform.GetChild(0).gameObject.SetActive(false);
		Time.timeScale = 1f;
	}
	
	public void LoadAudio () {
		// Only direct children of the first child are searched, by exact name.
		foreach (Transform options in transform.GetChild(0)) {
			if (options.name == "Audio Menu") {
				options.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// The flags are checked in order (load, quit, close options); a load uses the nextLevel stored
	/// earlier by LoadLevel. The dialog is hidden afterwards in every case.
	/// </summary>
	public void AcceptTooltip (MenuOption tooltipOption) {
		if (tooltipOption.isLoader) {
			Time.timeScale = 1f;
			fadeScript.StartLerping(Color.black);
			Invoke ("LoadLevelDelayed", 1f);
		}
		if (tooltipOption.isExiter) {
			Application.Quit();
		}
		
		if (tooltipOption.closesOptions) {
			// GameObject.Find only returns active objects, so each check tells which submenu is
			// open. Every branch needs an active object named Controls to clear anythingChanged.
			if (GameObject.Find("Controls Menu")) {
				if (GameObject.Find("Controls").GetComponent<Controls>().anythingChanged) {
					// Rebound keys are written only when something changed in the controls menu.
					GameObject.FindGameObjectWithTag("ControlsManager").GetComponent<RebindableData>().SaveKeys();
				}
				
				GameObject.Find("Controls Menu").SetActive(false);
				GameObject.Find("Controls").GetComponent<Controls>().anythingChanged = false;
			}
		
			if (GameObject.Find("Audio Menu")) {
				GameObject.Find("Audio Menu").SetActive(false);
				GameObject.Find("Controls").GetComponent<Controls>().anythingChanged = false;
			}
			
			if (GameObject.Find("Video Settings Menu")) {
				GameObject.Find("Video Settings Menu").SetActive(false);
				GameObject.Find("Controls").GetComponent<Controls>().anythingChanged = false;
			}
		}
		
		tooltipOption.gameObject.SetActive(false);
	}
	
	public void CloseOptionTooltip (GameObject tooltip) {
		tooltip.SetActive(false);
	}
	
	public void LoadControls () {
		foreach (Transform options in transform.GetChild(0)) {
			if (options.name == "Controls Menu") {
				options.gameObject.SetActive(true);
			}
		}
	}
	
	public void LoadVideoOptions () {
		foreach (Transform options in transform.GetChild(0)) {
			if (options.name == "Video Settings Menu") {
				options.gameObject.SetActive(true);
			}
		}
	}
	
	void LoadLevelDelayed () {
		// Any load started from the main menu resets the run stats first, so a new game always
		// starts from the defaults.
		if (Application.loadedLevelName.Equals("Main Menu")) {
			SetNewStats();
		}
		
		Time.timeScale = 1f;
		Application.LoadLevel(nextLevel);
	}
	
	public void Options () {
		print("open options");
		// Toggles the first child of Menu Holder, switching to the shooting cursor on close and
		// the normal one on open.
		if (GameObject.Find("Menu Holder").transform.GetChild(0).gameObject.activeSelf) {
			GameObject.Find("Menu Holder").transform.GetChild(0).gameObject.SetActive(false);
			GameObject.Find("Cursor Manager").GetComponent<CursorManager>().SetCursorShoot();
		}
		else {
			GameObject.Find("Cursor Manager").GetComponent<CursorManager>().SetCursorNormal();
			GameObject.Find("Menu Holder").transform.GetChild(0).gameObject.SetActive(true);
		}
	}
	
	public void ContinueGame (string levelName) {
		// Nothing happens unless a continuable save exists.
		if (PlayerPrefsX.GetBool("canContinue")) {
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 2;
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1f);
		
			nextLevel = levelName;
			fadeScript.StartLerping(Color.black);
			Invoke ("ContinueGameDelayed", 1f);
		}
	}
	
	void ContinueGameDelayed () {
		Time.timeScale = 1f;
		
		// A countdown of 0, which is also what GetInt returns for a missing key, resets the stats
		// before the saved game loads.
		if (PlayerPrefs.GetInt("countdown") == 0) {
			SetNewStats();
		}
		
		Application.LoadLevel(nextLevel);
	}
	
	/// <summary>
	/// Only configures and shows the dialog; the quit itself happens in AcceptTooltip once isExiter
	/// is confirmed.
	/// </summary>
	public void Exit () {
		completeOption.isExiter = true;
		completeOption.isLoader = false;
		completeOption.SetTitleText("Are you sure you want to exit the game?");
		completeOption.closesOptions = false;
		completeOption.gameObject.SetActive(true);
	}
	
	public void QuitGame () {
		Application.Quit();
	}
	
	/// <summary>
	/// Starting values of a run: 30 days of countdown, 5 of 5 health, no resources, the laser but
	/// no bomb, 5 cargo, each upgrade track at level 1 with 0 xp, and one planet available.
	/// </summary>
	void SetNewStats () {
		PlayerPrefsX.SetBool("canContinue", true);
		
		PlayerPrefs.SetInt("countdown", 30);
		
		PlayerPrefs.SetInt("health", 5);
		PlayerPrefs.SetInt("currentHealth", 5);
		PlayerPrefs.SetInt("resources", 0);
		
		PlayerPrefs.SetInt("laserAvailable", 1);
		PlayerPrefs.SetInt("laserShot", 1);
		PlayerPrefs.SetInt("bombAvailable", 0);
		PlayerPrefs.SetInt("bombShot", 0);
		PlayerPrefs.SetInt("shieldHealth", 0);
	
		PlayerPrefs.SetInt("cargo", 5);
		
		PlayerPrefs.SetInt("Weapons and Shieldslevel", 1);
		PlayerPrefs.SetInt("Weapons and Shieldsxp", 0);
		PlayerPrefs.SetInt("Docking Bay resources", 0);
		
		PlayerPrefs.SetInt("Healthlevel", 1);
		PlayerPrefs.SetInt("Healthxp", 0);
		
		PlayerPrefs.SetInt("Capacitylevel", 1);
		PlayerPrefs.SetInt("Capacityxp", 0);
		
		PlayerPrefs.SetInt("Planetslevel", 1);
		PlayerPrefs.SetInt("Planetsxp", 0);
		PlayerPrefs.SetInt("planetsAvail", 1);
		
		PlayerPrefsX.SetBool("shownBeamMessage", false);
	}
}
