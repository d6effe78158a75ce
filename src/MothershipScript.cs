/*
 * Handles leaving a scene: from the mothership it can refuse while any "Resource" remains, and on
 * planet select it gates planets by the "planetsAvail" unlock count and switches music. An
 * accepted request fades to black and loads the scene one second later. Each planet departure
 * spends one day of the "countdown" PlayerPrefs value, and once one day remains the depart button
 * is hidden and Planet3 is loaded.
 */
using UnityEngine;

public class MothershipScript : MonoBehaviour
{
	private string level;
	private GameObject prison;
	GameObject tooltip;
	public bool isMothership;
	Fade fadeScript;
	string nextLevel;
	int startHealth;
	// Use this for initialization

	void Start ()
	{
		prison = GameObject.Find ("Prison");
		tooltip = Resources.Load ("Prefabs/UI/Tooltips/Cannot Progress Tooltip") as GameObject;
		fadeScript = GameObject.Find ("Fade").GetComponent<Fade> ();
		CheckCountdown ();
	}

	void CheckCountdown(){
		if (PlayerPrefs.GetInt ("countdown") == 1) {
			GameObject.FindGameObjectWithTag ("Depart Button").SetActive (false);
		}
	}

	bool CheckIfSpentResources(){
		bool overallCheck = true;
		// Any object still tagged "Resource" means unspent humans, so a tooltip is spawned under
		// this object and LoadLevel returns early.
		if (GameObject.FindGameObjectWithTag ("Resource")) {
			InstantiateTooltip ();
			overallCheck = false;
		}
		return overallCheck;
	}

	void InstantiateTooltip(){
		GameObject leaveTooltip = Instantiate (tooltip, transform.position, Quaternion.identity) as GameObject;
		leaveTooltip.transform.SetParent (transform);
		// Reset after parenting, which keeps world scale and would otherwise leave the tooltip
		// scaled against this object.
		leaveTooltip.transform.localScale = new Vector3 (1, 1, 1);
	}

	public void LoadLevel(string LevelName){
		if (isMothership) {
			if (!CheckIfSpentResources ()) {
				return;
			}
		}
		print (LevelName);
		bool canLoad = false;
		int maxPlanets = PlayerPrefs.GetInt ("planetsAvail");
		// On planet select a planet loads only if unlocked: Planet1 always, Planet2 with at least
		// 2 available, Planet4 only with exactly 3, and any other name is refused. Elsewhere, or
		// when going to Mothership, loading is always allowed.
		if (Application.loadedLevelName.Equals ("PlanetSelect") && LevelName != "Mothership") {
			if (LevelName == "Planet1") {
				GameObject.FindGameObjectWithTag ("Music").GetComponent<MusicController> ().currentTrackNumber = 3;
				GameObject.FindGameObjectWithTag ("Music").GetComponent<MusicController> ().FadeOutMusic ();
				GameObject.FindGameObjectWithTag ("Music").GetComponent<MusicController> ().Invoke ("PlayTrack", 1f);
				GameObject.Find ("TutorialObject").GetComponent<TutorialController> ().firstPlanet = true;
				canLoad = true;
			} 
			if (LevelName == "Planet2" && maxPlanets >= 2) {
				GameObject.FindGameObjectWithTag ("Music").GetComponent<MusicController> ().currentTrackNumber = 4;
				GameObject.FindGameObjectWithTag ("Music").GetComponent<MusicController> ().FadeOutMusic ();
				GameObject.FindGameObjectWithTag ("Music").GetComponent<MusicController> ().Invoke ("PlayTrack", 1f);
				canLoad = true;
			}
			if (LevelName == "Planet4" && maxPlanets == 3) {
				GameObject.FindGameObjectWithTag ("Music").GetComponent<MusicController> ().currentTrackNumber = 5;
				GameObject.FindGameObjectWithTag ("Music").GetComponent<MusicController> ().FadeOutMusic ();
				GameObject.FindGameObjectWithTag ("Music").GetComponent<MusicController> ().Invoke ("PlayTrack", 1f);
				canLoad = true;
			}
		} else {
			canLoad = true;
		}
		if (canLoad) {
			if (GameObject.Find ("TutorialObject")) {
				GameObject.Find ("TutorialObject").GetComponent<TutorialController> ().choosingPlanet = true;
			}
			nextLevel = LevelName;
			fadeScript.StartLerping (Color.black);
		}
		if (PlayerPrefs.GetInt("countdown") == 1) {
			Application.LoadLevel ("Planet3");
		}
		if (canLoad) {
			if (LevelName == "Planet1" || LevelName == "Planet2"|| LevelName == "Planet4") {
				// An unset countdown of 0 is treated as 30, so the first departure stores 29.
				int countdownVal = PlayerPrefs.GetInt ("countdown");
				if (countdownVal == 0) {
					countdownVal = 30;
				}
				countdownVal--;
				PlayerPrefs.SetInt ("countdown", countdownVal);
			}
			level = LevelName;
			// Invoke waits on scaled time and would never fire while the game is paused at
			// timeScale 0.
			Time.timeScale = 1;
			Invoke ("Load", 1f);
		}
	}

	public void Load(){
		Application.LoadLevel (level);
	}
}
