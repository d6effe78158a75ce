/*
 * Runs one upgrade room: humans dropped on it add their xpVal to the room's xp, and reaching
 * levelRequirements[roomLevel] raises the level and applies a reward chosen by the object's name.
 * Level and xp persist in PlayerPrefs under the object's name plus "level" and "xp", with a stored
 * level of 0 read as 1. A drop is caught in Update by collider overlap with the last human that
 * entered and in OnTriggerStay2D, both on mouse release. The first child is the info panel, shown
 * on entry or hover and hidden on exit or after a drop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class RoomInformation : MonoBehaviour
{
	public int roomXp, roomLevel;
	public List<int> levelRequirements;
	public List<string> levelDescriptions;
	public string roomName;
	public Text levelText, xpText, levelDesc;
	public Image xpBarImage;
	public DockingBay dockingInfo;
	public GameObject lastObject;
	void Start ()
	{
		SetInfo ();
		UpdateUI ();
	}

	void Update(){
		// A destroyed lastObject compares as null in Unity, so a human already consumed elsewhere
		// is skipped.
		if (Input.GetMouseButtonUp (0) && lastObject) {
			if (lastObject.tag.Equals ("Resource")) {
				if (lastObject.GetComponent<BoxCollider2D> ()) {
					// The overlap test confirms the human is still over this room at the moment of
					// release, not just that it entered once.
					if (lastObject.GetComponent<BoxCollider2D> ().bounds.Intersects (GetComponent<BoxCollider2D> ().bounds)) {
						AddResource (lastObject);
						hideUI (transform.GetChild (0).gameObject);
					}
				}
			}
		}
	}

	public void UpdateUI(){
		levelText.text = "Lvl " + roomLevel.ToString ();
		// The target is the entry at index roomLevel; when roomLevel equals the list's count the
		// room is maxed, so the last entry is shown with a full bar. E.g. 30 xp against 40 fills
		// 0.75.
		if (levelRequirements.Count != roomLevel) {
			xpText.text = roomXp.ToString () + "/" + levelRequirements [roomLevel].ToString ();

			levelDesc.text = levelDescriptions [roomLevel];
			xpBarImage.fillAmount = (float)(roomXp)/(float)(levelRequirements [roomLevel]);
		} else {
			xpText.text = roomXp.ToString () + "/" + levelRequirements [roomLevel-1].ToString ();

			levelDesc.text = levelDescriptions [roomLevel-1];
			xpBarImage.fillAmount = 1f;
		}
	}

	public void AddResource(GameObject current){
		// A maxed room ignores drops and leaves the human alive.
		if (levelRequirements.Count != roomLevel) {
			HumanResource resourceInfo = current.GetComponent<HumanResource> ();
			resourceInfo.GetComponent<AudioSource> ().Play ();
			CheckIfLeveled (resourceInfo.xpVal);
			UpdateUI ();
			resourceInfo.DestroyHuman ();
			CheckIfRoomsMaxed ();
		}
	}

	/// <summary>
	/// Counts rooms whose stored level is 10 under the keys built from their names; all three plus
	/// 3 unlocked planets unlock achievement 9.
	/// </summary>
	void CheckIfRoomsMaxed(){
		bool maxedPlanets = false;
		int room = 0;
		if (PlayerPrefs.GetInt ("Capacitylevel") == 10) {
			room++;
		}
		if (PlayerPrefs.GetInt ("Healthlevel") == 10) {
			room++;
		}
		if (PlayerPrefs.GetInt ("Weapons and Shieldslevel") == 10) {
			room++;
		}
		if (PlayerPrefs.GetInt ("planetsAvail") == 3) {
			maxedPlanets = true;
		}
		if (maxedPlanets && room == 3) {
			GameObject.FindGameObjectWithTag ("Achievements").GetComponent<SteamScript> ().UnlockAchi (9);
		}
	}

	void CheckIfLeveled(int xp){
		// xp is cumulative and not reset on level-up, and the method calls itself with 0 while the
		// total meets the next target. E.g. with [1] = 10 and [2] = 20, going from 0 to 25 xp at
		// level 1 ends at level 3.
		roomXp += xp;
		if (roomXp >= levelRequirements [roomLevel]) {
			roomLevel++;
			// Not restarted if already playing, so chained level-ups play the sound once.
			if (!GetComponent<AudioSource> ().isPlaying) {
				GetComponent<AudioSource> ().Play ();
			}
			GetLevelUpgrade ();
			GameObject[] shipUIIcons = GameObject.FindGameObjectsWithTag ("Ship Icons");
			foreach (GameObject shipIcon in shipUIIcons) {
				shipIcon.GetComponent<ShipStatInterface> ().UpdateInformation ();
			}
			if (levelRequirements.Count != roomLevel && roomXp >= levelRequirements[roomLevel]) {
				CheckIfLeveled (0);
			}
		}
		PlayerPrefs.SetInt (gameObject.name+"level",roomLevel);
		PlayerPrefs.SetInt (gameObject.name+"xp",roomXp);
	} 

	void SetInfo(){
		roomLevel = PlayerPrefs.GetInt (gameObject.name+"level");
		roomXp = PlayerPrefs.GetInt (gameObject.name+"xp");
		if (roomLevel == 0) {
			roomLevel = 1;
		}
	}

	public void ShowUI(GameObject UI)
	{
		transform.GetChild (0).gameObject.SetActive (true);
	}

	public void hideUI(GameObject UI)
	{
		transform.GetChild (0).gameObject.SetActive (false);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag.Equals ("Resource")) {
			lastObject = other.gameObject;
			ShowUI (transform.GetChild (0).gameObject);
		}
	}

	void OnTriggerStay2D(Collider2D other)
	{
		if (other.tag.Equals ("Resource")) {
			if (Input.GetMouseButtonUp (0)) {
				AddResource (other.gameObject);
			}
		}
	}

	void OnTriggerExit2D(Collider2D other){
		if (other.tag.Equals ("Resource")) {
			hideUI (transform.GetChild (0).gameObject);

		}
	}

	/// <summary>
	/// Rewards are written to PlayerPrefs; Weapons and Shields spreads laser, shield and bomb
	/// values across levels 2 to 10.
	/// </summary>
	private void GetLevelUpgrade(){
		if (gameObject.name == "Weapons and Shields") {
			if (roomLevel == 2) {
				PlayerPrefs.SetInt ("laserShot",2);

			}
			if (roomLevel == 3) {
				PlayerPrefs.SetInt ("shieldHealth", 1);
			}
			if (roomLevel == 4) {
				PlayerPrefs.SetInt ("laserShot", 3);

			}
			if (roomLevel == 5) {
				PlayerPrefs.SetInt ("bombAvailable", 1);
				GameObject.FindGameObjectWithTag ("TutorialManager").GetComponent<TutorialController> ().unlockedBombs = true;
				PlayerPrefs.SetInt ("bombShot", 1);
			}
			if (roomLevel == 6) {
				PlayerPrefs.SetInt ("shieldHealth", 2);
			}
			if (roomLevel == 7) {
				PlayerPrefs.SetInt ("laserShot", 4);
			}
			if (roomLevel == 8) {
				PlayerPrefs.SetInt ("bombShot", 2);
			}
			if (roomLevel == 9) {
				PlayerPrefs.SetInt ("shieldHealth", 3);
			}
			if (roomLevel == 10) {
				PlayerPrefs.SetInt ("bombShot", 3);
				GameObject.FindGameObjectWithTag ("Achievements").GetComponent<SteamScript> ().UnlockAchi (6);
			}
		}
		if (gameObject.name == "Health") {
			GetHealthUpgrades ();
		}
		if (gameObject.name == "Capacity") {
			GetCargoUpgrades ();
		}
		if (gameObject.name == "Planets") {
			GetPlanetUpgrades ();
		}
	}
	private void GetPlanetUpgrades(){

		if (roomLevel == 2) {
			PlayerPrefs.SetInt ("planetsAvail",2);
		}
		if (roomLevel == 3) {
			PlayerPrefs.SetInt ("planetsAvail", 3);
			GameObject.FindGameObjectWithTag ("Achievements").GetComponent<SteamScript> ().UnlockAchi (2);
		}
	}
	private void GetCargoUpgrades(){
		// Each level sets "cargo" 2 higher, from 7 at level 2 to 21 at level 9, then 25 at level
		// 10.
		if (roomLevel == 2) {
			PlayerPrefs.SetInt ("cargo", 7);
		}
		if (roomLevel == 3) {
			PlayerPrefs.SetInt ("cargo", 9);
		}
		if (roomLevel == 4) {
			PlayerPrefs.SetInt ("cargo", 11);
		}
		if (roomLevel == 5) {
			PlayerPrefs.SetInt ("cargo", 13);
		}
		if (roomLevel == 6) {
			PlayerPrefs.SetInt ("cargo", 15);
		}
		if (roomLevel == 7) {
			PlayerPrefs.SetInt ("cargo", 17);
		}
		if (roomLevel == 8) {
			PlayerPrefs.SetInt ("cargo", 19);
		}
		if (roomLevel == 9) {
			PlayerPrefs.SetInt ("cargo", 21);
		}
		if (roomLevel == 10) {
			PlayerPrefs.SetInt ("cargo", 25);
			GameObject.FindGameObjectWithTag ("Achievements").GetComponent<SteamScript> ().UnlockAchi (7);
		}

	}
	private void GetHealthUpgrades(){
		if (roomLevel == 2) {
			// UpdateHealth must run before the new maximum is stored, since it reads the old
			// maximum to work out the gain.
			UpdateHealth (7);
			PlayerPrefs.SetInt ("health",7);
		}
		if (roomLevel == 3) {
			UpdateHealth (9);
			PlayerPrefs.SetInt ("health", 9);
		}
		if (roomLevel == 4) {
			UpdateHealth (11);
			PlayerPrefs.SetInt ("health", 11);
		}
		if (roomLevel == 5) {
			UpdateHealth (13);
			PlayerPrefs.SetInt ("health", 13);
		}
		if (roomLevel == 6) {
			UpdateHealth (15);
			PlayerPrefs.SetInt ("health", 15);
		}
		if (roomLevel == 7) {
			UpdateHealth (16);
			PlayerPrefs.SetInt ("health", 16);
		}
		if (roomLevel == 8) {
			UpdateHealth (18);
			PlayerPrefs.SetInt ("health", 18);
		}
		if (roomLevel == 9) {
			UpdateHealth (19);
			PlayerPrefs.SetInt ("health", 19);
		}
		if (roomLevel == 10) {
			UpdateHealth (20);
			PlayerPrefs.SetInt ("health", 20);
			GameObject.FindGameObjectWithTag ("Achievements").GetComponent<SteamScript> ().UnlockAchi (8);
		}
		// Refreshes the docking bay's health label after the change.
		dockingInfo.UpdateUI ();
	}

	/// <summary>
	/// Shifts current health by the change in maximum so damage taken carries over; e.g. 4 of 7
	/// with a new maximum of 9 becomes 6.
	/// </summary>
	void UpdateHealth(int newMax){
		int currentMax = PlayerPrefs.GetInt ("health");
		int currentHealth = PlayerPrefs.GetInt ("currentHealth");
		PlayerPrefs.SetInt ("currentHealth",currentHealth+(newMax-currentMax));
	}

	void OnMouseOver(){
		print ("mouse over");
		ShowUI (transform.GetChild (0).gameObject);
	}
}
