/*
 * Destructible bunker with integer health. Each TakeDamage swaps in the damaged animator and
 * replays it. At zero or below it spawns an explosion at four times scale and removes itself. A
 * boss bunker also spawns the boss under the planet and asks ShipControls for boss message 0. A
 * bunker flagged isBossChecker picks, in Start, one Bunker-tagged object at random to be the boss
 * bunker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Bunker : MonoBehaviour
{
	public int health;
	public RuntimeAnimatorController damagedAnim;

	Animator bunkerAnim;

	public GameObject explosion;
	public GameObject boss;

	public bool isBossBunker;
	public bool isBossChecker;

	/// <summary>
	/// ChooseBossBunker appends every Bunker-tagged object to whatever this list already holds.
	/// </summary>
	public List<Bunker> bunkers = new List<Bunker> ();

	void Start(){
		bunkerAnim = GetComponent<Animator> ();

		if (isBossChecker) {
			ChooseBossBunker ();
		}
	}

	public void TakeDamage (int damage)
	{
		health -= damage;
		bunkerAnim.runtimeAnimatorController = damagedAnim;
		bunkerAnim.Play (0);

		if (health <= 0) {
			GameObject b = Instantiate (explosion, transform.position, Quaternion.identity) as GameObject;
			b.transform.localScale = new Vector3 (4f, 4f, 1f);

			if (isBossBunker) {
				GameObject thingy = Instantiate (boss, transform.position, Quaternion.identity) as GameObject;
				thingy.transform.parent = GameObject.FindGameObjectWithTag ("Planet").transform;
				thingy.transform.localScale = new Vector3 (0.3f, 0.3f, 1f);
				GameObject.FindGameObjectWithTag ("Player").GetComponent<ShipControls> ().CreateBossMessage (0);
			}

			Destroy (gameObject);
		}
	}

	void ChooseBossBunker(){
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("Bunker")) {
			bunkers.Add (g.GetComponent<Bunker> ());
		}
		// The integer Random.Range excludes its maximum, so with three bunkers the index is 0, 1
		// or 2.
		int chosenOne = UnityEngine.Random.Range (0, bunkers.Count);
		bunkers [chosenOne].isBossBunker = true;
	}
}
