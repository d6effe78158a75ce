/*
 * Holds the ship's health, shield and cargo limits and handles damage, shield regeneration,
 * invincibility after a hit, and death. Stats come from PlayerPrefs at Start unless isTestLevel is
 * set. The ship starts untargetable until SetTargetable is called, which keeps ShipControls and
 * ShipMovement idle. TakeDamage records the hit times that Update polls every frame through
 * ReplenishArmour and CheckIfInvincible, and it schedules the invincible flashing through Invoke.
 * Zero health triggers an explosion and, one second later, a scene change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShipStats : MonoBehaviour {
	public int health;
	public int capacity;
	public int shield;
	public int currentCapacity;
	
	private ShipUI gameUI;

	public RuntimeAnimatorController damagedAnim;
	public RuntimeAnimatorController invincibleAnim;

	public List<Sprite> weapons;
	public List<bool> hasWeapon;
	public SpriteRenderer weaponUISpriteHolder;

	public int equippedWeaponNum;

	private Vector2 screenShakeValue = new Vector2(0.2F, 0.2F);
	private float screenShakeDuration = 0.2F;
	private float impactDelay = 0.02F;

	public float lastHitStart;
	public float shieldDelay;

	public float timeSinceHit;
	public float invincibleDelay;
	public bool isInvincible;

	public bool isTargetable;

	private GameObject explosion;
	public bool isTestLevel;

	private ShipMovement playerMovement;

	private int fullHealth;

	public int startHealth;

	private float timeStartedPause;

	private bool shouldReturnTime;

	// Use this for initialization
	void Start () {
		// Infinity keeps ReplenishArmour idle until the first hit sets a real time.
		lastHitStart = Mathf.Infinity;
		GetComponent<Animator>().runtimeAnimatorController = null;
		gameUI = GameObject.FindGameObjectWithTag("UI Canvas").GetComponent<ShipUI>();
		
		if(!this.isTestLevel)
		{
			LoadStats();
		}
		
		gameUI.InstantiateHealth();
		gameUI.InstantiateShield();
		
		isTargetable = false;

		explosion = Resources.Load ("Prefabs/Weapons/Explosion") as GameObject;
		playerMovement = GetComponent<ShipMovement>();
	}

	public void SetTargetable()
	{
		print("targetable");
		isTargetable = true;
	}

	public void StopTargetable()
	{
		isTargetable = false;
		print("not targetable");
	}

	public void StartPause()
	{
	}
	void ResumeGame()
	{
		Time.timeScale = 1;
	}

	void Update()
	{
		ReplenishArmour();
		CheckIfInvincible();
	}

	void CheckIfInvincible()
	{
		if(Time.time > timeSinceHit + invincibleDelay)
		{
			isInvincible = false;
			GetComponent<Animator>().runtimeAnimatorController = null;
		}
	}

	void ReplenishArmour()
	{
		// After each shieldDelay without a hit one shield point returns, and the timer restarts
		// until the PlayerPrefs maximum is reached, then parks at infinity. For example, with a
		// maximum of 3, a delay of 2 and a hit at t=10 that leaves the shield at 0, points return
		// just after 12, 14 and 16.
		if(Time.time > lastHitStart + shieldDelay && PlayerPrefs.GetInt("shieldHealth") > 0)
		{
			shield ++;
			if(shield < PlayerPrefs.GetInt("shieldHealth"))
			{
				lastHitStart = Time.time;
			}
			else
			{
				lastHitStart = Mathf.Infinity;
			}
			gameUI.ReplenishShield();
		}
	}

	void LoadStats()
	{
		if(PlayerPrefs.GetInt("laserAvailable") == 1)
		{
			hasWeapon[1] = true;
		}
		if(PlayerPrefs.GetInt("bombAvailable") == 1)
		{
			hasWeapon[2] = true;
		}
		
		shield = PlayerPrefs.GetInt("shieldHealth");
		// startHealth keeps the stored value even when it is zero, and a zero health then defaults
		// to 3.
		health = PlayerPrefs.GetInt("currentHealth");
		startHealth = health;
		if(health == 0)
		{
			health = 3;
			PlayerPrefs.SetInt("health", health);
		}
		
		capacity = PlayerPrefs.GetInt("cargo");
		if(capacity == 0)
		{
			capacity = 10;
		}
	}

	void HideUI()
	{
		weaponUISpriteHolder.gameObject.SetActive(false);
		// Cancels every pending Invoke on this component, including Death and the fade loop.
		CancelInvoke();
	}

	public void TakeDamage(int amount)
	{
		if(!this.isInvincible)
		{
			iTween.ShakePosition(Camera.main.gameObject, screenShakeValue, screenShakeDuration);
			StartPause();
			// The shield absorbs damage first. With shield 2, health 3 and amount 3, one point
			// passes through, leaving shield 0 and health 2; an amount of 2 only empties the
			// shield.
			if(amount > this.shield)
			{
				amount -= this.shield;
				this.shield = 0;
				this.health -= amount;
			}
			else
			{
				this.shield -= amount;
			}
			gameUI.UpdateHealth();
			gameUI.UpdateShield();
			PlayDamageAnim();
			GetComponent<AudioSource>().Play();
			// Restarts the shield regeneration timing from this hit.
			this.lastHitStart = Time.time;
			
			if(health <= 0)
			{
				GameObject.Find("Fade").GetComponent<Fade>().StartLerping(Color.black);
				isTargetable = false;
				CreateExplosion();
				Invoke("Death", 1F);
			}
			// Set even on the fatal hit and renewed on each hit; CheckIfInvincible clears it
			// invincibleDelay seconds later.
			isInvincible = true;
			this.timeSinceHit = Time.time;
			Invoke("PlayInvincibleAnim", 0.67F);
		}
	}

	void CreateExplosion()
	{
		GameObject boom = Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;
		boom.transform.localScale = new Vector3(2, 2, 1);
		boom.GetComponent<SpriteRenderer>().sortingOrder = 1000;
		GetComponent<Animator>().runtimeAnimatorController = null;
		GetComponent<SpriteRenderer>().enabled = false;
		GameObject.Find("ShipHoverAnim0017").SetActive(false);
		GameObject.Find("TractorBeam").SetActive(false);
		// With the collider off, no further collision or lava trigger can call TakeDamage.
		GetComponent<BoxCollider2D>().enabled = false;
	}

	void PlayInvincibleAnim()
	{
		GetComponent<Animator>().runtimeAnimatorController = null;
		if(health <= 3)
		{
			transform.GetChild(4).gameObject.SetActive(true);
		}
		FadeOut();
	}

	void FadeOut()
	{
		// Only FadeOut checks the flag, so the loop ends after a FadeIn and leaves the sprite
		// fully opaque.
		if(isInvincible == false)
		{
			return;
		}
		Hashtable ht = new Hashtable();
		ht.Add("from", GetComponent<SpriteRenderer>().color);
		ht.Add("to", new Color(1, 1, 1, 0.2F));
		ht.Add("time", 0.5F);
		ht.Add("onupdate", "OnColorUpdated");
		
		iTween.ValueTo(gameObject, ht);
		
		Invoke("FadeIn", 0.5F);
	}
	void FadeIn()
	{
		Hashtable ht = new Hashtable();
		ht.Add("from", GetComponent<SpriteRenderer>().color);
		ht.Add("to", new Color(1, 1, 1, 1));
		ht.Add("time", 0.5F);
		ht.Add("onupdate", "OnColorUpdated");
		
		iTween.ValueTo(gameObject, ht);
		
		Invoke("FadeOut", 0.5F);
	}

	void OnColorUpdated(Color color)
	{
		GetComponent<SpriteRenderer>().color = color;
	}
	
	void PlayDamageAnim()
	{
		Camera.main.GetComponent<CameraMovement>().StopFollowingRotation();
		GetComponent<Animator>().runtimeAnimatorController = damagedAnim;
		GetComponent<Animator>().Play(0);
	}

	/// <summary>
	/// Planet3 and BossPlanet end in Failure with continuing disabled. Every other level returns to
	/// Mothership with health reset to 3 and tutorial and music state set for the return.
	/// </summary>
	void Death()
	{
		//Load mothership or game over	
		if(Application.loadedLevelName == "Planet3" || Application.loadedLevelName == "BossPlanet")
		{
			PlayerPrefsX.SetBool("canContinue", false);
			Application.LoadLevel ("Failure");
		}
		else
		{
			GameObject.Find("TutorialObject").GetComponent<TutorialController>().firstDefeat = true;
			GameObject.Find("TutorialObject").GetComponent<TutorialController>().mothershipTutorial = true;
			PlayerPrefs.SetInt("currentHealth", 3);
			PlayerPrefsX.SetBool("died", true);
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 2;
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1F);
			Application.LoadLevel ("Mothership");
		}
	}
	void OnCollisionEnter2D (Collision2D other)
	{
		if(other.collider.tag.Equals("Undestroyable"))
		{
			TakeDamage(1);
		}
	}
	
	void OnTriggerEnter2D (Collider2D other)
	{
		if(other.tag.Equals("Lava"))
		{
			TakeDamage(1);
		}
	}
	
	void OnTriggerExit2D (Collider2D other)
	{
		if(other.tag.Equals("Lava"))
		{
			playerMovement.ResetSpeed();
		}
	}
}
