using UnityEngine;

/// <summary>
/// A cargo icon under "Cargo Image Holder". Ejecting it drops a human of its type from the ship
/// and removes the icon shortly after.
/// </summary>
public class EjectHuman : MonoBehaviour
{
	public string type;
	public float removeDelay = 0.5F;

	public void Eject(string type)
	{
		// A spinning icon is already on its way out, so a second click does nothing.
		if(GetComponent<RotateScript>().enabled)
		{
			return;
		}
		GetComponent<RotateScript>().enabled = true;

		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.GetComponent<ShipStats>().currentCapacity--;

		// The spawner's list holds blue humans at 0-3 and yellow at 4-7.
		HumanSpawner spawner = GameObject.Find("Human Spawner").GetComponent<HumanSpawner>();
		GameObject prefab;
		if(type == "Blue")
		{
			prefab = spawner.humans[Random.Range(0, 4)];
		}
		else
		{
			prefab = spawner.humans[Random.Range(4, 8)];
		}

		GameObject human = Instantiate(prefab, player.transform.position, Quaternion.identity);
		human.transform.parent = GameObject.FindGameObjectWithTag("Planet").transform;
		// FauxGravityBody pulls it toward the planet from wherever the ship is, not along the world's -y.
		human.AddComponent<Rigidbody2D>().gravityScale = 0;
		human.AddComponent<FauxGravityBody>();
		// Landing while falling kills the human, as for a human dropped from the beam, and a falling
		// human is not lifted again.
		human.GetComponent<HumanMovement>().isFalling = true;

		Destroy(gameObject, removeDelay);
	}
}
