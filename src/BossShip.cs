/*
 * Runs a boss fight in which the boss hops between Node-tagged objects toward the player and fires
 * on a timer. A shield blocks damage except during a five-second overload, repeated every
 * overloadTimer seconds, when the boss spins, sparks and sprays radial shots. Health thresholds
 * pick one of three stages, which change attack patterns and projectile speeds. Start loads
 * prefabs, finds nodes and UI, and schedules the first attack and overload. TakeDamage lowers
 * health, and at zero DestroyBoss runs a shake and white-flash sequence that ends by loading the
 * Victory level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BossShip : MonoBehaviour 
{
	GameObject planet;
	
	List<GameObject> nodes = new List<GameObject>();

	GameObject player;
	GameObject currentNode;

	GameObject projectile;
	GameObject rocket;

	public int health;
	GameObject destructionObject;

	public bool isDying;

	public RuntimeAnimatorController deathAnim;

	Image bossHealthImage;
	int fullHealth;

	bool canTakeDamage;

	/// <summary>
	/// Ranges from 1 to 3 and is recomputed by SetStage after every accepted hit. Stage 3 keeps the
	/// shield off and speeds up bullets and rockets.
	/// </summary>
	int stage = 1;

	float speed = 6;

	bool isOverloaded;

	public List<Sprite> facialAnims;
	SpriteRenderer faceSpriteRenderer;

	int stageTwoHealth;
	int stageThreeHealth;
	/// <summary>
	/// Seconds from Start, or from each RegainControl, until the next overload.
	/// </summary>
	float overloadTimer = 15;

	bool bossDefeated;

    //Audio
    AudioSource electricAudio;
    AudioSource rocketFireAudio;
    AudioSource explosionAudio;

    bool shownOverload;

	void Start()
	{
		GameObject.FindGameObjectWithTag("Player").GetComponent<ShipControls>().CreateBossMessage(2);
		// Captures the inspector value before any damage, so it becomes the base for the stage
		// thresholds and the health bar ratio.
		fullHealth = health;

        electricAudio = transform.GetChild(0).GetComponent<AudioSource>();
        explosionAudio = transform.Find("Explosions").GetComponent<AudioSource>();
        rocketFireAudio = transform.GetChild(3).GetComponent<AudioSource>();

        // With 10 health, 10*0.33f rounds up to 4 and 10*0.66f rounds up to 7, so stage 2 begins
        // at 7 health and stage 3 at 4.
        stageThreeHealth = Mathf.CeilToInt(fullHealth * 0.33f);
		stageTwoHealth = Mathf.CeilToInt(fullHealth * 0.66f);


		planet = GameObject.Find("Planet (1)");
		player = GameObject.FindGameObjectWithTag("Player");
		projectile = Resources.Load("Prefabs/Weapons/Projectile") as GameObject;
		rocket = Resources.Load("Prefabs/Weapons/Projectile 2") as GameObject;
		// FindNodes must fill the list before GetFirstNode picks the node nearest the boss.
		// FixedUpdate then moves toward currentNode, so that node must be set first.
		FindNodes();
		GetFirstNode();

		// AttackPlayer reschedules itself, so this one call starts the whole attack loop.
		AttackPlayer();

		destructionObject = Resources.Load("Prefabs/Weapons/Explosion") as GameObject;

		GameObject.Find("Canvas").transform.Find("Boss Health Holder").gameObject.SetActive(true);

		bossHealthImage = GameObject.Find("Boss Health Bar").GetComponent<Image>();
		bossHealthImage.fillAmount = 1;

		// The shield is up from the start, so hits are ignored until the first overload.
		EnableShield();

		faceSpriteRenderer = transform.Find("Boss").transform.GetChild(0).GetComponent<SpriteRenderer>();

		Invoke("OverloadShip", overloadTimer);
	}

    /// <summary>
    /// Tweens the electric hum from its current volume to finalVolume over half a second. iTween
    /// calls OnVolumeUpdated by name on each step, so that method name must stay the same.
    /// </summary>
    void StartAudio(int finalVolume)
    {
        System.Collections.Hashtable hash = new System.Collections.Hashtable();
        hash.Add("from", electricAudio.volume);
        hash.Add("to", finalVolume);
        hash.Add("time", 0.5f);
        hash.Add("onupdate", "OnVolumeUpdated");

        iTween.ValueTo(gameObject, hash);
    }

    void OnVolumeUpdated(float volume)
    {
        electricAudio.volume = volume;
    }

	void OverloadShip()
	{
		// Boss message 3 appears only on the first overload.
		if(!shownOverload)
		{
			GameObject.FindGameObjectWithTag("Player").GetComponent<ShipControls>().CreateBossMessage(3);
		}
		shownOverload = true;
        StartAudio(1);
		isOverloaded = true;
		canTakeDamage = true;
		transform.Find("Shield").gameObject.SetActive(false);

		// Clears every pending Invoke on this component, including the attack loop, so during
		// overload the boss fires only the scheduled star bursts. RegainControl restarts the loop.
		CancelInvoke();
		// The five-second window matches the face switches and star bursts at 1 to 4 seconds and
		// the five-second spin below.
		Invoke("RegainControl", 5);

		SwitchFace();

		Invoke("SwitchFace", 1);
		Invoke("SwitchFace", 2);
		Invoke("SwitchFace", 3);
		Invoke("SwitchFace", 4);

		transform.Find("Damaged Particles").gameObject.SetActive(true);

		ShootStar();
		Invoke("ShootStar", 1);
		Invoke("ShootStar", 2);
		Invoke("ShootStar", 3);
		Invoke("ShootStar", 4);

		// iTween's RotateBy counts in full turns, so the boss makes six linear turns over the five
		// seconds. FixedUpdate skips LookAtPlanet while overloaded, so nothing overrides the spin.
		iTween.RotateBy(gameObject, iTween.Hash("z", 6, "time", 5, "easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// Fires a ring of evenly spaced bullets: 5 at 72 degree steps, or 10 at 36 degree steps and
	/// speed 15 in stage 3. Nothing fires while the player is untargetable.
	/// </summary>
	void ShootStar()
	{
		if(!player.GetComponent<ShipStats>().isTargetable)
		{
			return;
		}
		int startDir = 0;
		int numberOfBullets = 5;

		if(stage == 3)
		{
			numberOfBullets = 10;
		}

		for(int i = 0; i < numberOfBullets; i ++)
		{
			GameObject enemyBullet = Instantiate(projectile, transform.position, transform.rotation) as GameObject;
			// The boss only rotates about z, so the bullet's forward axis is z, and this turns the
			// right vector by startDir degrees within the 2D plane.
			Vector2 dir = (Quaternion.AngleAxis(startDir, enemyBullet.transform.forward)*Vector3.right);
			dir.Normalize();

			if(stage == 3)
			{
				enemyBullet.GetComponent<Rigidbody2D>().velocity = dir * 15;
			}else{
				enemyBullet.GetComponent<Rigidbody2D>().velocity = dir * 10;
			}

			enemyBullet.transform.parent = planet.transform;
			GetComponent<AudioSource>().Play();

			startDir += (360 / numberOfBullets);
		}

		// In stages 2 and 3, every burst also launches a rocket.
		if(stage >= 2)
		{
			ShootRocket();
		}
	}

	void SwitchFace()
	{
		// Random.Range with ints excludes the maximum, so any index can be picked, which needs a
		// non-empty list. Toggling flipX mirrors the face on each call.
		faceSpriteRenderer.sprite = facialAnims[Random.Range(0,facialAnims.Count)];
		faceSpriteRenderer.flipX = !faceSpriteRenderer.flipX;
	}

	/// <summary>
	/// Runs five seconds after OverloadShip. It silences the hum, restores face 0, raises the
	/// shield again, steps one node toward the player, restarts attacks and schedules the next
	/// overload.
	/// </summary>
	void RegainControl()
	{
		transform.Find("Damaged Particles").gameObject.SetActive(false);

        StartAudio(0);
		faceSpriteRenderer.sprite = facialAnims[0];
		isOverloaded = false;
		EnableShield();
		GetNextNode();
		AttackPlayer();
		Invoke("OverloadShip", overloadTimer);
	}

	/// <summary>
	/// In stage 3 this returns early, so canTakeDamage stays true from the last overload onward and
	/// the boss stays vulnerable.
	/// </summary>
	void EnableShield()
	{
		if(stage == 3)
		{
			return;
		}
		transform.Find("Shield").gameObject.SetActive(true);
		canTakeDamage = false;
	}

	void EffectHealthBar()
	{
		// Animates the bar to the new health ratio over 0.2 seconds; for example, 7 of 10 health
		// gives a fill of 0.7.
		StartCoroutine(FadeOut(bossHealthImage.fillAmount, (float)health / (float)fullHealth, 0.2f));

		// Shakes only when no iTween is already on the bar's holder, so rapid hits do not stack
		// shakes.
		if(!bossHealthImage.transform.parent.GetComponent<iTween>())
		{
			iTween.ShakePosition(bossHealthImage.transform.parent.gameObject, 
			                     new Vector3(0.1f,0.1f,0), 0.1f);
			iTween.ShakeScale(bossHealthImage.transform.parent.gameObject, 
			                  new Vector3(0.05f,0.05f,0), 0.1f);

		}
	}

	IEnumerator FadeOut(float alphaStart, float alphaFinish, float time)
	{
		if(bossHealthImage == null)
		{
			yield return null;
		}

		float elapsedTime = 0;

		bossHealthImage.fillAmount = alphaStart;
		
		while(elapsedTime < time)
		{
			// Each frame lerps from the current fill, with t rising from 0 toward 1 as elapsedTime
			// nears time.
			bossHealthImage.fillAmount = Mathf.Lerp(bossHealthImage.fillAmount, alphaFinish, elapsedTime/time);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Hits do nothing while shielded. SetStage runs after the subtraction so the stage reflects
	/// the new health, and bossDefeated makes the defeat branch run only once.
	/// </summary>
	public void TakeDamage(int damage)
	{
		if(!canTakeDamage)
		{
			return;
		}
		health -= damage;

		if(isOverloaded)
		{
			iTween.ShakePosition(gameObject, new Vector3(0.1f,0.1f,0), 0.1f);
		}

		EffectHealthBar();
		SetStage();
		
		if(health <= 0 && !bossDefeated)
		{
			bossHealthImage.transform.parent.gameObject.SetActive(false);
		    GameObject.FindGameObjectWithTag("Player").GetComponent<ShipControls>().CreateBossMessage(4);
			DestroyBoss();
		}
	}

	/// <summary>
	/// With the 10-health thresholds of 7 and 4, health 8 gives stage 1, 7 to 5 give stage 2, and 4
	/// or less gives stage 3.
	/// </summary>
	void SetStage()
	{
		if(health > stageTwoHealth)
		{
			stage = 1;
		}else if(health <= stageTwoHealth && health > stageThreeHealth)
		{
			print("IS STAGE TWO");
			stage = 2;
		}else{
			stage = 3;
		}
	}

	/// <summary>
	/// Achievement 3 always unlocks. A countdown of exactly 30 unlocks 5, and any countdown of 15
	/// or more unlocks 4, so 30 unlocks both.
	/// </summary>
	void CheckAchievements()
	{
		GameObject.FindGameObjectWithTag("Achievements").GetComponent<SteamScript>().UnlockAchi(3);

		if(PlayerPrefs.GetInt("countdown") == 30)
		{
			GameObject.FindGameObjectWithTag("Achievements").GetComponent<SteamScript>().UnlockAchi(5);
		}
		
		if(PlayerPrefs.GetInt("countdown") >= 15)
		{
			GameObject.FindGameObjectWithTag("Achievements").GetComponent<SteamScript>().UnlockAchi(4);
		}
	}

	void DestroyBoss()
	{
		if(bossDefeated)
		{
			return;
		}
		print("Destroying boss");
		bossDefeated = true;
		isDying = true;

		if(GameObject.Find("Achievement Holder"))
		{
			CheckAchievements();	
		}
		
		// Cancels the attack loop, any pending overload, face switches and star bursts, so nothing
		// fires during the death sequence.
		CancelInvoke();
		ActivateExplosions();
		player.GetComponent<ShipMovement>().StopMoving();
		player.GetComponent<ShipStats>().StopTargetable();

        explosionAudio.Play();

		iTween.ShakePosition(Camera.main.gameObject, (Vector2)new Vector2(1,1), 5);
		
		// The five-second delay matches the five-second camera shake started above.
		Invoke("DestroyFinal", 5f);
		CameraFadeToWhite();
	}

	/// <summary>
	/// Tweens the Explosion White image to opaque white over 0.5 seconds through OnColorUpdated.
	/// FadeBack is scheduled for the same 0.5 second mark.
	/// </summary>
	void CameraFadeToWhite()
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash.Add("from", GameObject.Find("Explosion White").GetComponent<Image>().color);
		hash.Add("to", new Color(1,1,1,1));
		hash.Add("time", 0.5f);
		hash.Add("onupdate", "OnColorUpdated");
		
		iTween.ValueTo(gameObject, hash);
		
		Invoke("FadeBack", 0.5f);
	}

	void OnColorUpdated(Color temp)
	{
		GameObject.Find("Explosion White").GetComponent<Image>().color = temp;
	}

	/// <summary>
	/// First removes any iTween still on the boss so the fade-in stops writing the colour. It then
	/// hides the boss sprites while the screen is white and fades back to transparent over one
	/// second. The child indices depend on the prefab's hierarchy order.
	/// </summary>
	void FadeBack()
	{
		if(gameObject.GetComponent<iTween>())
		{
			Destroy(GetComponent<iTween>());
		}
		
		GetComponent<SpriteRenderer>().enabled = false;
		transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
		transform.GetChild(3).GetComponent<SpriteRenderer>().enabled = false;
		transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = false;
		transform.GetChild(5).gameObject.SetActive(false);

		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash.Add("from", GameObject.Find("Explosion White").GetComponent<Image>().color);
		hash.Add("to", new Color(1,1,1,0));
		hash.Add("time", 1f);
		hash.Add("onupdate", "OnColorUpdated");
		
		iTween.ValueTo(gameObject, hash);
	}

	void ActivateExplosions()
	{
		foreach(Transform explosion in transform.Find("Explosions"))
		{
			explosion.gameObject.SetActive(true);
		}
	}

	void DestroyFinal()
	{
		GameObject.Find("Menu Holder").GetComponent<MainMenu>().LoadLevel("Victory");
		PlayerPrefsX.SetBool("canContinue", false);
		Destroy(gameObject);
	}

	/// <summary>
	/// The IsInvoking guard stops a second chain from forming. The next call is scheduled before
	/// shooting; with int arguments, Random.Range(1,3) gives a delay of 1 or 2 seconds. Shots fire
	/// only while the boss is on screen, and in stage 2 a roll of 51 to 99 adds a rocket, a 49 in
	/// 100 chance.
	/// </summary>
	void AttackPlayer()
	{
		if(IsInvoking("AttackPlayer"))
		{
			return;
		}

		if(stage < 3)
		{
			Invoke("AttackPlayer", Random.Range(1,3));
		}else{
			Invoke("AttackPlayer", 1);
		}

		if(GetComponent<Renderer>().isVisible)
		{
			if(stage == 1)
			{
				ShootBullet();
			}
			if(stage == 2 )
			{
				ShootBullet();
				if(Random.Range(0,100) > 50)
				{
					ShootRocket();
				}

			}
			if(stage == 3)
			{
				ShootStar();
				ShootRocket();
			}
		}
	}

	/// <summary>
	/// Spawns a rocket prefab at the boss. In stage 3 its Bullet speed is set to 8.5.
	/// </summary>
	void ShootRocket()
	{
		GameObject enemyBullet = Instantiate(rocket, transform.position, transform.rotation) as GameObject;
		Vector2 dir = GameObject.FindGameObjectWithTag("Player").transform.position - enemyBullet.transform.position;
		dir.Normalize();
		rocketFireAudio.Play();
		enemyBullet.transform.parent = planet.transform;
		if(stage == 3)
		{
			enemyBullet.GetComponent<Bullet>().speed = 8.5f;
		}
	}

	void FindNodes()
	{
		GameObject[] nodeHolder = GameObject.FindGameObjectsWithTag("Node");

		foreach(GameObject node in nodeHolder)
		{
			nodes.Add(node);
		}
	}

	void ShootBullet()
	{
		if(!player.GetComponent<ShipStats>().isTargetable)
		{
			return;
		}

		if(!GetComponent<Renderer>().isVisible)
		{
			return;
		}
		// Aimed straight at the player's current position, at speed 15 in stage 3 and 10
		// otherwise.
		GameObject enemyBullet = Instantiate(projectile, transform.position, transform.rotation) as GameObject;
		Vector2 dir = GameObject.FindGameObjectWithTag("Player").transform.position - enemyBullet.transform.position;
		dir.Normalize();
		if(stage == 3)
		{
			enemyBullet.GetComponent<Rigidbody2D>().velocity = dir * 15;
		}else{
			enemyBullet.GetComponent<Rigidbody2D>().velocity = dir * 10;
		}
		enemyBullet.transform.parent = planet.transform;
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Picks the node nearest the boss by 2D distance. With no Node-tagged objects, currentNode
	/// stays unset.
	/// </summary>
	void GetFirstNode()
	{
		float nearestDistance = Mathf.Infinity;

		foreach(GameObject node in nodes)
		{
			if(Vector2.Distance(transform.position, node.transform.position) < nearestDistance)
			{
				nearestDistance = Vector2.Distance(transform.position, node.transform.position);
				currentNode = node;
			}
		}
	}

	/// <summary>
	/// Among the current node's closestNodes, picks the one nearest the player, so the boss moves
	/// one hop at a time toward the player.
	/// </summary>
	void GetNextNode()
	{
		GameObject nodeToCheck = currentNode;

		float nearestDistance = Mathf.Infinity;

		foreach(GameObject node in nodeToCheck.GetComponent<Node>().closestNodes)
		{
			if(Vector2.Distance(node.transform.position, player.transform.position) < nearestDistance)
			{
				nearestDistance = Vector2.Distance(node.transform.position, player.transform.position);
				currentNode = node;
			}
		}	
	}

	/// <summary>
	/// Movement is frozen during overload. MoveTowards lands exactly on the target, so the equality
	/// check triggers the next hop. At speed 6 the boss covers 6 units per second.
	/// </summary>
	void FixedUpdate()
	{
		if(isOverloaded)
		{
			return;
		}

		LookAtPlanet();

		if(!isDying)
		{
			transform.position = Vector2.MoveTowards(transform.position, currentNode.transform.position, speed * Time.deltaTime);
			if(transform.position == currentNode.transform.position)
			{
				GetNextNode();
			}
		}
	}

	void LookAtPlanet()
	{
		Vector3 targetPoint = planet.transform.position - transform.position;
		
		//A vector that represents a direction towards the point
		targetPoint.Normalize();
		
		float lookAngle = Mathf.Atan2(targetPoint.y, targetPoint.x) * Mathf.Rad2Deg;
		// Adding 90 degrees turns the boss so its local down axis points at the planet.
		transform.rotation = Quaternion.Euler(0,0,lookAngle + 90);
	}

}
