/*
 * A planet-mounted turret, also active in edit mode, that faces the planet. While canFire is true
 * and it is on screen, it aims its joint at the player and fires a bullet every two seconds.
 * Bullet damage is set from the level name. TakeDamage counts hits down, tells the planet shield
 * when a generator is destroyed, and plays the death animation before removing the turret.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Cannon : MonoBehaviour 

{
	public float health;
	public RuntimeAnimatorController damagedAnim;
	public RuntimeAnimatorController deathAnim;
	public GameObject cannonJoint;
	public GameObject projectile;
	public bool canFire;

	ShipStats playerInfo;
	int damage;

	public bool isGenerator;

	void Start () 
	{
		playerInfo = GameObject.Find("Player Ship").GetComponent<ShipStats>();
		LookAtPlanet();
		damage = 1;
		GetDamageValue();

	}

	/// <summary>
	/// Damage is 1 by default, 2 on Planet2 and 3 on Planet3 or Planet4. It is written onto each
	/// bullet fired.
	/// </summary>
	void GetDamageValue()
	{
		if(Application.loadedLevelName.Equals("Planet2"))
		{
			damage = 2;
		}
		
		if(Application.loadedLevelName.Equals("Planet3") || Application.loadedLevelName.Equals("Planet4") )
		{
			damage = 3;
		}
	}

	void LookAtPlanet()
	{
		Vector3 targetPoint = GameObject.FindGameObjectWithTag("Planet").transform.position - transform.position;
		
		//A vector that represents a direction towards the point
		targetPoint.Normalize();
		
		float lookAngle = Mathf.Atan2(targetPoint.y, targetPoint.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(0,0,lookAngle + 90);
	}
	
	void Update () 
	{
		// Firing runs only while canFire is true; a dead cannon sets it false, so that going off
		// screen cannot cancel its removal and it never aims or shoots again.
		if(canFire == true)
		{
			AttackPlayer();
		}
	}

	void AttackPlayer()
	{
		if(!playerInfo.isTargetable)
		{
			return;
		}

		// Going off screen cancels the pending FireBullet, so firing resumes only after a fresh
		// two-second delay.
		if((GetComponent<Renderer>())&& GetComponent<Renderer>().isVisible )
		{
			Vector3 targetPoint = GameObject.FindGameObjectWithTag("Player").transform.position - cannonJoint.transform.position;
			
			//A vector that represents a direction towards the point
			targetPoint.Normalize();
			
			float lookAngle = Mathf.Atan2(targetPoint.y, targetPoint.x) * Mathf.Rad2Deg;
			// Subtracting 90 degrees points the joint's local up axis at the player.
			cannonJoint.transform.rotation = Quaternion.Euler(0,0,lookAngle - 90);
			
			// FireBullet reschedules itself, so this check stops Update from starting a second
			// chain every frame.
			if(!IsInvoking("FireBullet"))
			{
				Invoke("FireBullet", 2f);
			}
		}else{
			CancelInvoke();
		}
	}

	void FireBullet()
	{
		// Returning here also skips rescheduling. AttackPlayer starts a new chain once the player
		// is targetable again.
		if(!playerInfo.isTargetable)
		{
			return;
		}

		GameObject enemyBullet = Instantiate(projectile, cannonJoint.transform.position, cannonJoint.transform.rotation) as GameObject;
		Vector2 dir = GameObject.FindGameObjectWithTag("Player").transform.position - enemyBullet.transform.position;
		dir.Normalize();
		enemyBullet.GetComponent<Rigidbody2D>().velocity = dir * 10;
		enemyBullet.transform.parent = GameObject.FindGameObjectWithTag("Planet").transform;

		Invoke("FireBullet", 2f);
		enemyBullet.GetComponent<Bullet>().damage = damage;
		GetComponent<AudioSource>().Play();
	}

	public void TakeDamage()
	{
		health -= 1;

		// Runs only on the hit that brings health to exactly 0, so the shield is notified once.
		if(isGenerator && health == 0)
		{
			GameObject shield = GameObject.FindGameObjectWithTag("Shield");
			shield.GetComponent<planetshield>().DecrementFort();
		}

		if(health <= 0)
		{
			//Death animation
			GetComponent<Animator>().runtimeAnimatorController = deathAnim;
			GetComponent<Animator>().Play(0);
			CancelInvoke();
			canFire = false;

			// Adds to a running turret-kill count kept in PlayerPrefs.
			PlayerPrefs.SetInt("turrets", (PlayerPrefs.GetInt("turrets") + 1));

			// Calls this class's own Destroy after one second so the death animation can play. The
			// collider is switched off in the meantime.
			Invoke("Destroy", 1f);
			GetComponent<BoxCollider2D>().enabled = false;
		}else{
			GetComponent<Animator>().runtimeAnimatorController = damagedAnim;
			GetComponent<Animator>().Play(0);
		}
	}

	/// <summary>
	/// Plays the death animation and removes the turret after one second. Unlike TakeDamage, it
	/// leaves canFire, the collider and the turret count as they are.
	/// </summary>
	public void InitiateDeathAnim()
	{
		GetComponent<Animator>().runtimeAnimatorController = deathAnim;
		GetComponent<Animator>().Play(0);

		Invoke("Destroy", 1f);
	}

	public void Destroy()
	{
		Destroy(gameObject);
	}


}
