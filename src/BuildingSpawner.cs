/*
 * Runs in edit mode as well. On Start it finds the Planet-tagged object, records the child named
 * Spawner, and turns the building so its local down axis faces the planet. SpawnHuman places a
 * given prefab at that spawn point as a child of the building.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildingSpawner : MonoBehaviour 
{
	GameObject planet;
	GameObject spawnPoint;

	void Start () 
	{
		planet = GameObject.FindGameObjectWithTag("Planet");	
		GetSpawnPoint();

		LookAtPlanet();
	}
	
	public void SpawnHuman(GameObject human)
	{
		GameObject spawnHuman = GameObject.Instantiate(human, spawnPoint.transform.position, Quaternion.identity)as GameObject;
		spawnHuman.transform.parent = this.transform;
		spawnHuman.transform.position = spawnPoint.transform.position;
		// Resets the local scale after parenting, so the human takes on the building's scale.
		spawnHuman.transform.localScale = new Vector3(1,1,1);
	}

	void GetSpawnPoint()
	{
		// If several children are named Spawner, the last one found is kept.
		foreach(Transform t in this.transform)
		{
			if(t.name == "Spawner")
			{
				spawnPoint = t.gameObject;
			}
		}
	}

	void LookAtPlanet()
	{
		//Turn the building to face the planet
		Vector3 targetPoint = planet.transform.position - transform.position;			//A vector that represents a direction towards the planet
		targetPoint.Normalize();
		
		float lookAngle = Mathf.Atan2(targetPoint.y, targetPoint.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(0,0,lookAngle + 90);
	}
}
