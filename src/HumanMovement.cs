/*
 * Drives a walker on a round planet. It orbits the planet's centre and rolls for a direction flip
 * every two seconds. A red walker aims its arm at the player and fires on a random timer while on
 * screen. An active beam lifts a walker into cargo, or drops it to fall and die on landing. A boss
 * variant flees between buildings when HumanStats reports health thresholds. After defeat it
 * raises the turret holder and, 15 seconds later, swaps itself for a boss ship. Timers run through
 * Invoke, and a bare CancelInvoke clears every pending call on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class HumanMovement : MonoBehaviour
{
	public GameObject planet;
	bool goingLeft;
	bool isLerping;
	float _timeStartedLerping;
	public float timeTakenDuringLerp = 1f;
	Vector2 startPos;
	Vector2 endPos;

	bool isBeingAbducted;
	Vector3 beamedSize;

	public string type;

	ShipUI gameUI;

	int health = 25;

	public int damage;

	public RuntimeAnimatorController walkingAnimation;
	public RuntimeAnimatorController hurtAnim;

	bool isAttacking;

	Animator currentAnimator;

	public GameObject armHolder;
	public GameObject bossArm;

	public GameObject projectile;
	public GameObject shootingPosition;
	public GameObject bossShootingPosition;

	public GameObject rocket;

	public GameObject deathAnimation;

	int prevHealth;

	public bool isBoss;

	public int minShootWait;
	public int maxShootWait;

	public float speed;

	public bool isFleeing;

	ShipStats playerInfo;

	GameObject bossShip;

	public bool isIntro;
	bool isStarting;
	float timeCreated;

	public bool isFalling;

	BoxCollider2D size;

	bool runAgain;

	// Use this for initialization
	void Start ()
	{
		size = GetComponent<BoxCollider2D> ();
		isStarting = true;
		isLerping = false;
		timeCreated = Time.time;
		prevHealth = health;

		gameUI = GameObject.FindGameObjectWithTag ("UI Canvas").GetComponent<ShipUI> ();
		planet = GameObject.FindGameObjectWithTag ("Planet");

		currentAnimator = GetComponent<Animator> ();

		LookAtPlanet ();

		// ChangeDirection reschedules itself every two seconds, so this first call starts that
		// loop.
		Invoke ("ChangeDirection", 0.1f);

		// Replaces the inspector value with the controller the Animator starts with.
		// RotateAroundPlanet and AttackPlayer compare against this reference.
		walkingAnimation = GetComponent<Animator> ().runtimeAnimatorController;

		if (!isIntro) {
			playerInfo = GameObject.Find ("Player Ship").GetComponent<ShipStats> ();
		}

		bossShip = Resources.Load("Prefabs/Humans/BossShip") as GameObject;

		GetDamageValue ();

		bloodParticleEffect = Resources.Load ("Prefabs/DEATH/Blood", typeof(GameObject)) as GameObject;
	}

	void GetDamageValue(){
		// In other scenes damage keeps its inspector value; Planet2 sets 2, and Planet3 or Planet4
		// set 3.
		if (Application.loadedLevelName.Equals ("Planet2")) {
			damage = 2;
		}
		if (Application.loadedLevelName.Equals ("Planet3") || Application.loadedLevelName.Equals("Planet4")) {
			damage = 3;
		}
	}

	void FixedUpdate ()
	{
		BeamHumanUp ();
		// Because && binds tighter than ||, a fleeing walker keeps moving even while it is
		// attacking.
		if (!isBeingAbducted && !isAttacking || isFleeing) {
			RotateAroundPlanet ();
		}
		if (!isFleeing && !isBeingAbducted && !bossDefeated) {
			AttackPlayer ();
		}
	}

	public void CheckIfFleeing(){
		if (isBoss) {
			isFleeing = true;
		}
	}

	void GetBuilding(GameObject collidedBuilding){
		HumanSpawner another_name = GameObject.Find ("Human Spawner").GetComponent<HumanSpawner> ();
		// When the random pick is the building already touched, nothing happens. OnTriggerStay2D
		// calls this again next physics step while the overlap lasts, so the pick is retried.
		GameObject goToBuilding = another_name.buildings [UnityEngine.Random.Range (0, another_name.buildings.Count)].gameObject;
		if (goToBuilding != collidedBuilding) {
			TeleportTo (goToBuilding);

			// After boss defeat, the first teleport clears all pending invokes and starts the
			// turret sequence; shownTurrets keeps HideBoss to a single run.
			if (bossDefeated) {
				if (!shownTurrets) {
					CancelInvoke ();
					HideBoss ();
				}
			}
		}
	}

	bool bossDefeated;

	bool shownTurrets;

	void SpawnBossShip(){
		GameObject newBossShip = Instantiate (bossShip, transform.position, transform.rotation) as GameObject;
		newBossShip.transform.localScale = new Vector3 (1, 1, 1);
		Destroy (gameObject);
	}

	IEnumerator SpawnBoss(float waitTime){
		yield return new WaitForSeconds (waitTime);

		SpawnBossShip ();
	}

	void HideBoss(){
		if (shownTurrets) {
			return;
		}
		GameObject.FindGameObjectWithTag ("Player").GetComponent<ShipControls> ().CreateBossMessage (1);
		// Hides the boss body and scales the turret holder up over three seconds. The coroutine
		// then calls SpawnBossShip, which replaces this object with the BossShip prefab.
		transform.GetChild(0).gameObject.SetActive (false);
		shownTurrets = true;
		Transform turretHolder = GameObject.Find ("Planet (1)").transform.Find ("Turret Holder").transform;
		turretHolder.gameObject.SetActive (true);
		iTween.ScaleTo (turretHolder.gameObject, new Vector3 (1f, 1f, 1f), 3f);
		StartCoroutine (SpawnBoss (15f));
	}

	void TeleportTo(GameObject building){
		// A building with no child named Spawner leaves the point at (0, 0); with several, the
		// last one wins.
		Vector2 spawnPoint = new Vector2 (0, 0);
		foreach (Transform child in building.transform) {
			if (child.name.Equals ("Spawner")) {
				spawnPoint = new Vector2 (child.transform.position.x, child.transform.position.y);
			}
		}
		transform.position = spawnPoint;
		isFleeing = false;
		LookAtPlanet ();
	}


	public void PlayDamagedAnimation(){
		currentAnimator.runtimeAnimatorController = hurtAnim;
		currentAnimator.Play (0);
		// The hurt controller plays for 0.333 s before walking is restored.
		Invoke ("InitiateWalkingAnimation", 0.333f);
	}

	void InitiateWalkingAnimation(){
		currentAnimator.runtimeAnimatorController = walkingAnimation;
		currentAnimator.Play (0);
	}

	void RotateAroundPlanet(){
		// Any other controller, including the null that AttackPlayer sets while shooting, is
		// replaced by walking once the walker moves again.
		if (currentAnimator.runtimeAnimatorController != walkingAnimation && currentAnimator.runtimeAnimatorController != hurtAnim) {
			InitiateWalkingAnimation ();
		}
		if (!goingLeft) {
			// Orbits by speed * deltaTime degrees per step, e.g. speed 30 with a 0.02 s step turns
			// 0.6 degrees.
			transform.RotateAround (planet.transform.position, Vector3.back, speed * Time.deltaTime);
		} else {
			transform.RotateAround (planet.transform.position, -1 * Vector3.back, speed * Time.deltaTime);
		}
		// A fleeing walker stops shooting and rolling for new directions, so it keeps running one
		// way.
		if (isFleeing) {
			CancelInvoke ("ShootBullet");
			CancelInvoke ("ChangeDirection");
		}
	}

	void LookAtPlanet(){
		Vector3 direction = planet.transform.position - transform.position;
		direction.Normalize ();

		float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;

		// The +90 turns local up away from the planet; a walker directly above the centre has
		// direction (0, -1), angle -90, and ends at rotation 0, upright.
		transform.rotation = Quaternion.Euler (0, 0, angle + 90);
	}

	void ChangeDirection(){
		// Range(0, 101) yields 0 to 100, and 81 to 100 is 20 of those 101 values, about a
		// one-in-five flip per tick.
		int randomChance = UnityEngine.Random.Range (0, 101);
		if (randomChance > 80) {
			if (goingLeft) {
				goingLeft = false;
				foreach (Transform trans in transform) {
					trans.localRotation = new Quaternion (0, 0, 0, 1);
				}
			} else {
				goingLeft = true;
				foreach (Transform trans in transform) {
					trans.localRotation = new Quaternion (0, 180, 0, 0);
				}
			}
		}
		Invoke ("ChangeDirection", 2);
	}

	public void CreateDeath(){
		// A defeated boss is not destroyed. It flees, stops attacking through bossDefeated, and
		// its next building touch starts HideBoss; HumanStats also skips Destroy for bosses.
		if (isBoss) {
			bossDefeated = true;
			isFleeing = true;
			if(GameObject.Find("Boss Health Holder"))
			GameObject.Find ("Boss Health Holder").SetActive (false);
			return;
		}
		if (type == "Red") {
			// These respawns are invoked on the spawner, so they still fire after this walker is
			// gone; red returns after 5 s, blue and yellow after 0.2 s.
			GameObject.Find ("Human Spawner").GetComponent<HumanSpawner> ().Invoke ("SpawnRed", 5f);
		}
		if (type == "Blue") {
			GameObject.Find ("Human Spawner").GetComponent<HumanSpawner> ().Invoke ("SpawnBlue", 0.2f);
		}
		if (type == "Yellow") {
			GameObject.Find ("Human Spawner").GetComponent<HumanSpawner> ().Invoke ("SpawnYellow", 0.2f);
		}
		Instantiate (deathAnimation, transform.position, Quaternion.identity);
		SeparateParts ();

		// A walker killed by falling counts as squished whatever its type; otherwise only red
		// deaths add to redAliens.
		if (!isFalling) {
			if (type == "Red") {
				PlayerPrefs.SetInt ("redAliens", PlayerPrefs.GetInt ("redAliens") + 1);
			}
		} else {
			PlayerPrefs.SetInt ("squishedHumans", PlayerPrefs.GetInt ("squishedHumans") + 1);
		}
	}

	GameObject bloodParticleEffect;

	void SeparateParts(){
		// Each body part with a FauxGravityBody gets gravity, DeathPunch and a blood effect.
		// DetachChildren frees the parts, so they survive when the walker is destroyed 0.1 s
		// later.
		foreach (Transform child in transform.GetChild (0)) {
			if (child.GetComponent<FauxGravityBody> ()) {
				child.GetComponent<FauxGravityBody> ().enabled = true;
				child.GetComponent<DeathPunch> ().enabled = true;

				GameObject particleEffect = Instantiate (bloodParticleEffect, child.transform.position, child.transform.rotation) as GameObject;
				particleEffect.transform.SetParent (child);
			}
		}

		if (transform.GetChild (0).childCount > 0) {
			Destroy (transform.GetChild (0).GetChild (0).gameObject);
		}

		transform.GetChild (0).DetachChildren ();
		Invoke ("DestroyHuman", 0.1f);
	}

	void DestroyHuman(){
		Destroy (gameObject);
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.tag.Equals ("Planet")) {
			LookAtPlanet ();
			// Removes the Rigidbody2D that MakeTheBadManFly adds, and restarts the two-second
			// direction loop after landing.
			Destroy (GetComponent<Rigidbody2D> ());
			CancelInvoke ("ChangeDirection");
			Invoke ("ChangeDirection", 2);
			if (isFalling) {
				CreateDeath ();
			}
		}

		if (other.tag.Equals ("Beam")) {
			// Only an active beam catches a walker that is not already abducted or falling; bosses
			// are ignored. Parenting to the beam makes the walker ride it while BeamHumanUp pulls
			// it in.
			if (other.GetComponent<BeamControls> ().IsBeamActive () == true && !isBeingAbducted && !isFalling) {
				if (isBoss) {
					return;
				}
				if (!transform.GetChild (0).GetComponent<RotateScript> ()) {
					transform.GetChild (0).gameObject.AddComponent<RotateScript> ();
				}
				CancelInvoke ();
				other.GetComponent<BeamControls> ().AddHuman (gameObject);
				transform.parent = other.transform;
				isBeingAbducted = true;
				beamedSize = transform.localScale;
				isLerping = true;
				_timeStartedLerping = Time.time;
			}
		}
	}

	void OnTriggerStay2D(Collider2D other){
		if (isBoss) {
			if (other.tag.Equals ("Building")) {
				if (isFleeing) {
					GetBuilding (other.gameObject);
				}
			}
		}
	}

	void BeamHumanUp ()
	{
		if (isLerping) {
			if (!transform.GetChild (0).GetComponent<RotateScript> ()) {
				transform.GetChild (0).gameObject.AddComponent<RotateScript> ();
			}

			float timeSinceStarted = Time.time - _timeStartedLerping;
			// Each step lerps from the current position rather than the start, so the walker eases
			// in. With a one-second lerp, at 0.5 s it covers half the remaining gap. The lift ends
			// at 100 percent or within 0.1 units.
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

			endPos = new Vector2 (GameObject.FindGameObjectWithTag ("Beam").transform.GetChild (0).transform.position.x, GameObject.FindGameObjectWithTag ("Beam").transform.GetChild (0).transform.position.y);

			transform.position = Vector2.Lerp (transform.position, endPos, percentageComplete);
			transform.localScale = new Vector3 (beamedSize.x, beamedSize.y, 0);

			if (percentageComplete >= 1.0f || (Vector2.Distance (transform.position, endPos)) <= 0.1f) {
				isLerping = false;
				// Cargo is full when the holder's child count reaches capacity, e.g. capacity 3
				// with three children drops the walker instead.
				if (gameUI.cargoHolder.childCount < playerInfo.capacity) {
					AbsorbHuman ();
				} else {
					MakeTheBadManFly ();
				}
			}
			// Switching the beam off mid-lift also drops the walker.
			if (GameObject.FindGameObjectWithTag ("Beam")) {
				if (GameObject.FindGameObjectWithTag ("Beam").GetComponent<BeamControls> ().IsBeamActive () == false) {
					MakeTheBadManFly ();
				}
			}
		}
	}

	void MakeTheBadManFly(){
		if (!transform.GetChild (0).gameObject.GetComponent<RotateScript> ()) {
			transform.GetChild (0).gameObject.AddComponent<RotateScript> ();
		}

		// Parented back to the planet with a new Rigidbody2D so it falls; landing with isFalling
		// set calls CreateDeath.
		gameObject.transform.parent = planet.transform;
		gameObject.AddComponent<Rigidbody2D> ();
		isLerping = false;
		isFalling = true;
		LookAtPlanet ();
		gameObject.transform.localScale = new Vector3 (0.333f, 0.333f, 1);

		// Only red walkers restart the direction loop and the walking animation here.
		if (type == "Red") {
			CancelInvoke ();
			Invoke ("ChangeDirection", 2);

			currentAnimator.runtimeAnimatorController = walkingAnimation;
		}
	}

	public void AbsorbHuman(){
		// A red walker is not cargo; absorbing one damages the player by its damage value.
		if (type != "Red") {
			gameUI.AddCargo (type);
		} else {
			HurtPlayer ();
		}
		if (type == "Red") {
			GameObject.Find ("Human Spawner").GetComponent<HumanSpawner> ().Invoke ("SpawnRed", 5f);
		}
		if (type == "Blue") {
			GameObject.Find ("Human Spawner").GetComponent<HumanSpawner> ().Invoke ("SpawnBlue", 0.2f);
			PlayerPrefs.SetInt ("blue", PlayerPrefs.GetInt ("blue") + 1);
		}
		if (type == "Yellow") {
			GameObject.Find ("Human Spawner").GetComponent<HumanSpawner> ().Invoke ("SpawnYellow", 0.2f);
			PlayerPrefs.SetInt ("yellow", PlayerPrefs.GetInt ("yellow") + 1);
		}
		Destroy (gameObject);
	}

	void HurtPlayer(){
		GameObject.FindGameObjectWithTag ("Player").GetComponent<ShipStats> ().TakeDamage (damage);
	}

	void AttackPlayer ()
	{

		if (isIntro) {
			return;
		}

		if (!playerInfo.isTargetable) {
			return;
		}

		// Only a red walker visible to a camera attacks. The first frame in walking state clears
		// invokes, nulls the controller and schedules the first shot. The integer Range excludes
		// the maximum, e.g. 1 and 3 give a 1 or 2 second wait. The null controller keeps this
		// setup from repeating until walking resumes.
		if (type == "Red" && GetComponent<Renderer> () && GetComponent<Renderer> ().isVisible) {
			if (currentAnimator.runtimeAnimatorController == walkingAnimation) {
				CancelInvoke ();
				isAttacking = true;
				currentAnimator.runtimeAnimatorController = null;
				
				Invoke ("ShootBullet", UnityEngine.Random.Range (minShootWait, maxShootWait));
			}

			// Faces the player by comparing screen x positions.
			if (Camera.main.WorldToScreenPoint (GameObject.FindGameObjectWithTag ("Player").transform.position).x < Camera.main.WorldToScreenPoint (transform.position).x) {
				SetLeft ();
			} else {
				SetRight ();
			}

			Vector3 direction = GameObject.FindGameObjectWithTag ("Player").transform.position - armHolder.transform.position;
			direction.Normalize ();

			float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg;

			armHolder.transform.rotation = Quaternion.Euler (0, armHolder.transform.rotation.y, angle);
			if (isBoss) {
				bossArm.transform.rotation = Quaternion.Euler (0, armHolder.transform.rotation.y, angle);
			}
		} else {
			isAttacking = false;
		}
	}

	void SetLeft(){
		goingLeft = true;
		foreach (Transform trans in transform) {
			trans.localRotation = new Quaternion (0, 180, 0, 0);
		}
		Transform thing = transform.GetChild (0).Find ("Arm Holder (1)");
		thing.GetChild (0).GetComponent<SpriteRenderer> ().flipX = false;
	}

	void SetRight(){
		goingLeft = false;
		foreach (Transform trans in transform) {
			trans.localRotation = new Quaternion (0, 0, 0, 1);
		}
		Transform thing = transform.GetChild (0).Find ("Arm Holder (1)");
		thing.GetChild (0).GetComponent<SpriteRenderer> ().flipX = true;
	}

	void ShootBullet ()
	{
		// Returning here also stops the loop, because the next shot is scheduled only below.
		if (!playerInfo.isTargetable) {
			return;
		}
		GameObject ball = Instantiate (projectile, shootingPosition.transform.position, shootingPosition.transform.rotation) as GameObject;

		Vector2 moveDir = GameObject.FindGameObjectWithTag ("Player").transform.position - ball.transform.position;
		moveDir.Normalize ();

		// The projectile flies at 10 units per second toward where the player was at firing time.
		// It is parented to the planet and takes this walker's damage.
		ball.GetComponent<Rigidbody2D> ().velocity = moveDir * 10;
		ball.transform.parent = planet.transform;

		Invoke ("ShootBullet", UnityEngine.Random.Range (minShootWait, maxShootWait));

		GetComponent<AudioSource> ().Play ();

		ball.GetComponent<Bullet> ().damage = damage;
	}

	void OnBecameInvisible(){
		// A red walker leaving view stops shooting and resumes walking; AttackPlayer's else branch
		// then clears isAttacking.
		if (type == "Red") {
			CancelInvoke ();
			Invoke ("ChangeDirection", 2);

			currentAnimator.runtimeAnimatorController = walkingAnimation;
		}
	}
}
