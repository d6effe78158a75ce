/*
 * Fills the prison at scene start with the humans counted in PlayerPrefs under "BlueHumans" and
 * "YellowHumans", then zeroes both counts so the same cargo is spawned only once. Each lands at a
 * random x between the Prison xMin and xMax markers at the Prison yPos height, parented to the
 * prison walk location. It also shows per-colour prices, or hides the vendor when there is nothing
 * to sell, and checks the cargo for achievement unlocks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class SpawnHumanCargo : MonoBehaviour
{
	public List<GameObject> humans;
	public Vector2 minX,maxX, yPos;
	GameObject prison;
	// Use this for initialization
	void Start ()
	{
		prison = GameObject.Find ("Prison Walk Location");
		minX = GameObject.Find ("Prison xMin").transform.position;
		maxX = GameObject.Find ("Prison xMax").transform.position;
		yPos = GameObject.Find ("Prison yPos").transform.position;
		SpawnHumans ();
	}
	
	Vector2 GetPos(){
		Vector2 pos = new Vector2 (0,yPos.y);
		float xpos = Random.Range (minX.x, maxX.x);
		pos = new Vector2 (xpos, pos.y);
		return pos;
	}

	void TestSpawn(){
		int numBlue = 0;
		for (int i = 0; i < numBlue; i++) {
			GameObject human = Instantiate (humans [Random.Range (0, 4)], GetPos (), Quaternion.identity) as GameObject;
			human.transform.parent = prison.transform;
			human.transform.localScale = new Vector3(1,1,1);
		}
		int numYellow = 1;
		for (int j = 0; j < numYellow; j++) {
			GameObject human = Instantiate (humans [Random.Range (4, 8)], GetPos (), Quaternion.identity) as GameObject;
			human.transform.parent = prison.transform;
			human.transform.localScale = new Vector3(1,1,1);
		}
	}

	void GetExperienceAmount(int yellowAmount, int blueAmount){
		int yellow = PlayerPrefs.GetInt ("YellowExperience");
		int blue = PlayerPrefs.GetInt ("BlueExperience");
		int totalExperience = 0;
		// Worth is count times per-colour value; e.g. 10 yellow at 60 and 5 blue at 80 gives 1000,
		// which meets the threshold and unlocks achievement 16 one second later.
		totalExperience += yellow * yellowAmount;
		totalExperience += blue * blueAmount;
		if (totalExperience >= 1000) {
			Invoke ("GetAchievement",1f);
		}
	}

	void GetAchievement(){
		GameObject.FindGameObjectWithTag ("Achievements").GetComponent<SteamScript> ().UnlockAchi (16);
	}

	void SpawnHumans(){
		int numBlue = PlayerPrefs.GetInt("BlueHumans");
		int numYellow = PlayerPrefs.GetInt("YellowHumans");
		GetExperienceAmount (numYellow, numBlue);
		// Unlocks when yellow creatures exactly fill the cargo capacity.
		if (numYellow > 0 && numYellow == PlayerPrefs.GetInt ("cargo")) {
			GameObject.FindGameObjectWithTag ("Achievements").GetComponent<SteamScript> ().UnlockAchi (12);
		}
		if (numBlue > 0 || numYellow > 0) {
			GameObject.Find ("Blue Price").GetComponent<Text> ().text = "=    " + PlayerPrefs.GetInt ("BlueExperience");
			GameObject.Find ("Gold Price").GetComponent<Text> ().text = "=    " + PlayerPrefs.GetInt ("YellowExperience");
		} else {
			GameObject.Find ("Vendor Holder").SetActive (false);
		}
		for (int i = 0; i < numBlue; i++) {
			// Integer Random.Range excludes its upper bound, so blue picks from prefabs 0 to 3 and
			// yellow from 4 to 7.
			GameObject human = Instantiate (humans [Random.Range (0, 4)], GetPos (), Quaternion.identity) as GameObject;

			human.transform.parent = prison.transform;
			// Reset after parenting, which keeps world scale and would otherwise rescale the human
			// against the prison.
			human.transform.localScale = new Vector3(1,1,1);
		}
		for (int j = 0; j < numYellow; j++) {
			GameObject human = Instantiate (humans [Random.Range (4, 8)], GetPos (), Quaternion.identity) as GameObject;

			human.transform.parent = prison.transform;
			human.transform.localScale = new Vector3(1,1,1);
		}
		PlayerPrefs.SetInt ("BlueHumans", 0);
		PlayerPrefs.SetInt ("YellowHumans", 0);
	}



}
