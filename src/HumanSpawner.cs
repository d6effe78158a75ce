/*
 * Keeps the planet populated. Shortly after Start it counts Blue-, Yellow- and Red-tagged objects
 * and spawns enough of each to reach its maximum. Later single respawns come from HumanMovement
 * invoking SpawnRed, SpawnBlue or SpawnYellow. Prefab slots 0 to 3 are blue, 4 to 7 yellow and 8
 * and 9 red. Each spawn goes through a random building's BuildingSpawner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HumanSpawner : MonoBehaviour
{
	/// <summary>
	/// Filled by GetBuildings and also read by HumanMovement.GetBuilding to choose teleport
	/// targets.
	/// </summary>
	public List<BuildingSpawner> buildings;

	public float maxBlue;
	public float maxYellow;
	public float maxRed;

	public List<GameObject> humans;

	void Start ()
	{
		GetBuildings ();

		// The count runs once, 0.1 s after Start, over the objects present then.
		Invoke ("CheckHumanCounts", 0.1f);
	}

	void GetBuildings(){
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Building")) {
			buildings.Add (g.GetComponent<BuildingSpawner> ());
		}
	}

	void CheckHumanCounts ()
	{
		int blueCount = 0;
		int yellowCount = 0;
		int redCount = 0;

		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Blue")) {
			blueCount++;
		}

		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Yellow")) {
			yellowCount++;
		}

		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Red")) {
			redCount++;
		}

		if (blueCount < maxBlue) {
			// The maximums are floats compared directly and truncated for the count, e.g. maxBlue
			// 4.5 with 3 present spawns one.
			int blueDiff = (int)maxBlue - blueCount;
			for (int i = 0; i < blueDiff; i++) {
				SpawnHuman (humans [UnityEngine.Random.Range (0, 4)]);
			}
		}

		if (redCount < maxRed) {
			int redDiff = (int)maxRed - redCount;
			for (int i = 0; i < redDiff; i++) {
				SpawnHuman (humans [UnityEngine.Random.Range (8, 10)]);
			}
		}

		if (yellowCount < maxYellow) {
			int yellowDiff = (int)maxYellow - yellowCount;
			for (int i = 0; i < yellowDiff; i++) {
				SpawnHuman (humans [UnityEngine.Random.Range (4, 8)]);
			}
		}
	}

	public void SpawnRed(){
		SpawnHuman (humans [UnityEngine.Random.Range (8, 10)]);
	}

	public void SpawnBlue(){
		SpawnHuman (humans [UnityEngine.Random.Range (0, 4)]);
	}

	public void SpawnYellow(){
		SpawnHuman (humans [UnityEngine.Random.Range (4, 8)]);
	}

	void SpawnHuman (GameObject human)
	{
		// Needs at least one building; the integer Range excludes buildings.Count.
		buildings[UnityEngine.Random.Range(0, buildings.Count)].SpawnHuman (human);
	}
}
