/*
 * Spawns random human prefabs under this object along a horizontal band, one after another, by
 * having SpawnHuman reschedule itself with Invoke every delay seconds. The spawnFurther flag picks
 * the prefab folder, the x range (between the LeftPos and RightPos objects, or fixed at this
 * object's own x) and the scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class HumanUiSpawner : MonoBehaviour {
	public List<GameObject> humans = new List<GameObject>();
	
	public float delay = 0f;
	
	public float xMin = 0f;
	public float xMax = 0f;
	
	public bool spawnFurther = false;
	
	void Start () {
		GetHumanPrefabs();	
		
		if (!spawnFurther) {
			xMax = GameObject.Find("RightPos").transform.position.x;
			xMin = GameObject.Find("LeftPos").transform.position.x;
		}
		else {
			xMin = this.transform.position.x;
			xMax = this.transform.position.x;
		}
		
		SpawnHuman();
	}
	
	void GetHumanPrefabs () {
		if (!spawnFurther) {
			// Loaded prefabs are added to whatever the list already holds; the folder must yield
			// at least one, because SpawnHuman indexes the list.
			foreach (GameObject human in Resources.LoadAll("Prefabs/Victory Prefabs/", typeof(GameObject))) {
				humans.Add(human);
			}
		}
		else {
			foreach (GameObject human in Resources.LoadAll("Prefabs/Victory Prefabs/Walking/", typeof(GameObject))) {
				humans.Add(human);
			}
		}
	}
	
	void SpawnHuman () {
		Vector2 rand = new Vector2(Random.Range(xMin, xMax), this.transform.position.y);
		// The integer Random.Range excludes its maximum, so the index stays within 0..Count-1.
		GameObject human = Instantiate(humans[Random.Range(0, humans.Count)], rand, Quaternion.identity) as GameObject;
		
		human.transform.SetParent(transform);
		
		if (!spawnFurther) {
			human.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
		}
		else {
			human.transform.localScale = new Vector3(2f, 2f, 1f);
		}
		
		Invoke("SpawnHuman", delay);
	}
}
