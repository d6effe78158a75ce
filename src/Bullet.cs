/*
 * Enemy projectile that flies in one of two modes. A plain bullet keeps its spawn rotation while
 * its Rigidbody2D velocity, set by the shooter, carries it. A seeking bullet turns toward the
 * Player-tagged object and moves to it every physics step. After lifeSpan seconds, or on hitting
 * the player or a Laser, it leaves an explosion and destroys itself. A player hit deals damage
 * through ShipStats unless the ship is invincible.
 */
using System;
using UnityEngine;

public class Bullet : MonoBehaviour {

	public int damage;
	/// <summary>
	/// Set in Start; FixedUpdate explodes the bullet once Time.time passes timeStarted + lifeSpan,
	/// e.g. spawned at 12 s with lifeSpan 5 it goes at the first step after 17 s.
	/// </summary>
	float timeStarted;

	public float lifeSpan = 5;

	public bool isSeeking;

	public GameObject explosion;
	public float speed;

	GameObject player;
	Vector2 moveVelocity;

	/// <summary>
	/// Captured once in Start so a non-seeking bullet is reset to this orientation every physics
	/// step.
	/// </summary>
	Quaternion startRotation;

	// Use this for initialization
	void Start () {
		timeStarted = Time.time;
		player = GameObject.FindGameObjectWithTag ("Player");
		startRotation = transform.rotation;
	}

	void FixedUpdate () {
		FollowPlayer ();
		if (!isSeeking) {
			KeepRotation ();
		}
		if (Time.time > timeStarted + lifeSpan) {
			InstantiateExplosion ();
			Destroy (gameObject);
		}

	}

	void KeepRotation(){
		transform.rotation = startRotation;
	}

	void FollowPlayer(){
		if (isSeeking) {
			LookAtPlayer ();
			// MoveTowards never overshoots the target, so a seeking bullet steps speed * deltaTime
			// units toward the player's current position each step.
			transform.position = Vector2.MoveTowards (transform.position, player.transform.position, speed * Time.deltaTime);
		}
	}

	void LookAtPlayer(){
		Vector3 direction = player.transform.position - transform.position;
		direction.Normalize ();

		// Angle of the direction vector, e.g. (0, 1) gives 90 degrees, which turns the bullet's
		// local x axis toward the player.
		float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;

		transform.rotation = Quaternion.Euler (0, 0, angle);
	}

	void OnTriggerEnter2D(Collider2D other){
		if (other.tag.Equals ("Player")) {
			// Against an invincible ship, seeking bullets still explode on contact, while plain
			// bullets pass through with no damage.
			if (other.GetComponent<ShipStats> ().isInvincible) {
				if (isSeeking) {
					// Enabling the child's AudioSource starts the hit sound; InstantiateExplosion
					// then detaches that child, so it outlives the bullet.
					if (transform.GetChild (0).GetComponent<AudioSource> ()) {
						transform.GetChild (0).GetComponent<AudioSource> ().enabled = true;
					}
					InstantiateExplosion ();
					Destroy (this.gameObject);
				}
				return;
			}
			other.GetComponent<ShipStats> ().TakeDamage (damage);
			PushShip (other.GetComponent<Rigidbody2D> ());

			if (transform.GetChild (0).GetComponent<AudioSource> ()) {
				transform.GetChild (0).GetComponent<AudioSource> ().enabled = true;
			}

			InstantiateExplosion ();
			Destroy (this.gameObject);
		}

		if (other.tag.Equals ("Laser")) {
			other.GetComponent<PlayerBullet> ().DestroyProjectile ();
			InstantiateExplosion ();
			Destroy (this.gameObject);
		}
	}
		

	void PlayCameraDamagedAnimation(){
		Camera.main.GetComponent<Animator> ().enabled = true;
		Camera.main.GetComponent<Animator> ().Play (0);
	}

	void PushShip(Rigidbody2D other){
	}

	void InstantiateExplosion(){
		GameObject ex = Instantiate (explosion, transform.position, Quaternion.identity);
		// The explosion is parented to the Planet-tagged object, so it moves with the planet.
		ex.transform.parent = GameObject.FindGameObjectWithTag ("Planet").transform;
		if (transform.childCount > 0) {
			if (transform.GetChild (0)) {
				// The trail child stops emitting and gets a five-second DestroyAfterTime before
				// being detached. Its remaining particles stay visible after the bullet is
				// destroyed.
				transform.GetChild (0).GetComponent<ParticleSystem> ().Stop ();
				transform.GetChild (0).gameObject.AddComponent<DestroyAfterTime> ().timer = 5;
				// After the first detach GetChild(0) refers to the next child, so the later lines
				// act on that one when there is one.
				transform.GetChild (0).parent = null;
				if (transform.childCount > 0) {
					transform.GetChild (0).gameObject.SetActive (true);
					transform.GetChild (0).parent = null;
				}
			}
		}
	}
}
