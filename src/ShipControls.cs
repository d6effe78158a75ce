/*
 * Turns the player's key presses into ship actions and shows the on-screen notices that go with
 * them. Update runs the input checks only while ShipStats.isTargetable is true, so other code can
 * freeze every control through that one flag. The laser is rate-limited by canFire and a delayed
 * AllowShoot call. The tractor beam is toggled through BeamControls and forced off once the cargo
 * is full. A mothership request is a five-second delayed ReturnToMothership call. The message
 * builders all create a UI prefab under Canvas and then call MakeFadeLastChild.
 */
using UnityEngine;

public class ShipControls : MonoBehaviour
{	
	public GameObject beam;
	private BeamControls currentBeamControls;
	/// <summary>
	/// Seconds between laser shots while the fire key is held; at 0.2 the ship fires at most five
	/// times a second.
	/// </summary>
	private float shootDelay = 0.2F;
	private ShipStats shipInfo;

	private float timestarted;

	//Sounds
	public AudioSource shootSound;
	public AudioSource warpSound;

	public bool canWarp;
	private bool canFire;

	public GameObject cargoHolder;
	
	void Start () {
		canFire = true;
		shipInfo = GetComponent<ShipStats>();
		currentBeamControls = beam.GetComponent<BeamControls>();
		cargoHolder = GameObject.Find("Cargo Image Holder");
	}
	
	void Update () {
		if(shipInfo.isTargetable)
		{
			PlayerControls();
		}
	}

	void AllowShoot()
	{
		canFire = true;
	}
	
	void PlayerControls () {
		// The beam can only be toggled while the cargo has room, and the check below switches it
		// off every frame once currentCapacity reaches capacity, so a full hold cannot keep
		// beaming.
		if(RebindableInput.GetKeyDown("beam toggle") && shipInfo.currentCapacity < shipInfo.capacity)
		{
			UseBeam();
		}
		
		if(shipInfo.currentCapacity >= shipInfo.capacity)
		{
			currentBeamControls.SetBeamActive(false);
		}
		
		// GetKey rather than GetKeyDown, so holding the key auto-fires at the shootDelay rate; no
		// shots are fired while the ship is invincible after a hit.
		if(RebindableInput.GetKey("shoot laser") && canFire && !shipInfo.isInvincible)
		{

			GetComponent<PlayerLaser>().ShootLaser(Input.mousePosition);
			canFire = false;
			Invoke("AllowShoot", shootDelay);
		}
		
		if(RebindableInput.GetKeyDown("drop bomb"))
		{
			GetComponent<PlayerBomb>().ShootBomb(Input.mousePosition);
		}
		if(RebindableInput.GetKeyDown("eject"))
		{
			EjectHuman();
		}
		// Because the key is held, IsInvoking stops a new five-second ReturnToMothership from
		// being scheduled every frame; the request is also refused while the first child of Ship
		// Beam Holder is active.
		if(RebindableInput.GetKey("mothership") && !IsInvoking("ReturnToMothership") && !(GameObject.Find("Ship Beam Holder").transform.GetChild(0).gameObject.activeSelf))
		{
			Invoke("ReturnToMothership", 5.0F);
			CreateMessage();
		}	
	}

	public void CreateBossMessage(int tempNum)
	{
		GameObject newObject = Resources.Load("Prefabs/UI/Tutorials/Blank Planet", typeof(GameObject)) as GameObject;
		// SetParent below keeps world space by default, so afterwards the scale is reset to one
		// and anchoredPosition is copied from the prefab to place the message where the prefab
		// defines it.
		GameObject obj = Instantiate(newObject, newObject.GetComponent<RectTransform>().anchoredPosition, Quaternion.identity) as GameObject;
		obj.transform.SetParent(GameObject.Find("Canvas").transform);
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.GetComponent<RectTransform>().anchoredPosition = newObject.GetComponent<RectTransform>().anchoredPosition;
		
		obj.GetComponent<TutorialMessage>().isNotInteractableMessage = true;
		obj.GetComponent<TutorialMessage>().SetBossMessage(tempNum);
		obj.GetComponent<TutorialMessage>().destroyDelay = 4F;

		// The message is now the newest Canvas child, and this moves Fade after it so the fade
		// overlay still draws on top.
		MakeFadeLastChild();
	}

	public void CreateBeamMessage()
	{
		GameObject newObject = Resources.Load("Prefabs/UI/Tutorials/Blank Planet", typeof(GameObject)) as GameObject;
		GameObject obj = Instantiate(newObject, newObject.GetComponent<RectTransform>().anchoredPosition, Quaternion.identity) as GameObject;
		obj.transform.SetParent(GameObject.Find("Canvas").transform);
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.GetComponent<RectTransform>().anchoredPosition = newObject.GetComponent<RectTransform>().anchoredPosition;

		obj.GetComponent<TutorialMessage>().isNotInteractableMessage = true;
		obj.GetComponent<TutorialMessage>().SetTutorialType(false, false, false, true);
		obj.GetComponent<TutorialMessage>().destroyDelay = 4F;

		MakeFadeLastChild();
		PlayerPrefsX.SetBool("shownBeamMessage", true);
	}

	void CreateMessage()
	{
		GameObject newObject = Resources.Load("Prefabs/UI/Tutorials/Blank Planet", typeof(GameObject)) as GameObject;
		GameObject obj = Instantiate(newObject, newObject.GetComponent<RectTransform>().anchoredPosition, Quaternion.identity) as GameObject;
		obj.transform.SetParent(GameObject.Find("Canvas").transform);
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.GetComponent<RectTransform>().anchoredPosition = newObject.GetComponent<RectTransform>().anchoredPosition;

		obj.GetComponent<TutorialMessage>().isNotInteractableMessage = true;
		obj.GetComponent<TutorialMessage>().SetTutorialType(true, false, false ,false);
		obj.GetComponent<TutorialMessage>().destroyDelay = 4F;

		MakeFadeLastChild();
	}

	/// <summary>
	/// Ejects at most one passenger per key press: a Blue one is searched for first and a Yellow
	/// one only if no eligible Blue is found. A child whose RotateScript is enabled is passed over,
	/// and other types are never ejected.
	/// </summary>
	void EjectHuman()
	{
		foreach (Transform child in this.cargoHolder.transform) 
		{
			if(child.GetComponent<EjectHuman>() && !child.GetComponent<RotateScript>().enabled)
			{
				EjectHuman tempHuman = child.GetComponent<EjectHuman>();
				if(tempHuman.type == "Blue")
				{
					tempHuman.Eject("Blue");
					return;
				}
			}
		}
		foreach (Transform child in this.cargoHolder.transform) 
		{
			if(child.GetComponent<EjectHuman>() && !child.GetComponent<RotateScript>().enabled)
			{
				EjectHuman tempHuman = child.GetComponent<EjectHuman>();
				if(tempHuman.type == "Yellow")
				{
					tempHuman.Eject("Yellow");
					return;
				}
			}
		}
	}

	public void ReturnToMothership()
	{
		// Runs five seconds after the request, so the scene is checked again here; nothing happens
		// without a MothershipBeam object or during a Planet3 countdown.
		if(!GameObject.FindGameObjectWithTag("MothershipBeam"))
		{
			return;
		}
		if(PlayerPrefs.GetInt("countdown") == 1 && Application.loadedLevelName.Equals("Planet3"))
		{
			return;
		}

		GameObject.FindGameObjectWithTag("MothershipBeam").transform.GetChild(0).gameObject.SetActive(true);
		GameObject.FindGameObjectWithTag("MothershipBeam").transform.GetChild(0).GetComponent<MothershipBeam>().StartBeam();
		GameObject newObject = Resources.Load("Prefabs/UI/Tutorials/Blank Planet", typeof(GameObject)) as GameObject;
		GameObject obj = Instantiate(newObject, newObject.GetComponent<RectTransform>().anchoredPosition, Quaternion.identity) as GameObject;
		obj.transform.SetParent(GameObject.Find("Canvas").transform);
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.GetComponent<RectTransform>().anchoredPosition = newObject.GetComponent<RectTransform>().anchoredPosition;
		if (Application.loadedLevelName.Equals("Planet3"))
		{
			obj.GetComponent<TutorialMessage>().SetTutorialType(false, true, false ,false);
		}
		else
		{
			obj.GetComponent<TutorialMessage>().SetTutorialType(false, false, true ,false);
		}
		obj.GetComponent<TutorialMessage>().isNotInteractableMessage = true;

		MakeFadeLastChild();
	}

	void MakeFadeLastChild()
	{
		// Detaching and reattaching appends Fade as the last sibling, and later siblings draw over
		// earlier ones in a Canvas, so Fade ends up above every message before its position is
		// re-centred.
		foreach(Transform child in GameObject.Find("Canvas").transform)
		{
			if(child.name.Equals("Fade"))
			{
				//Add fade to the top of the ui
				GameObject parent = child.transform.parent.gameObject;
				child.parent = null;
				child.SetParent(parent.transform);
				child.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			}
		}
	}

	public void SaveState () {
		// Saved under currentHealth, the key that ShipStats.LoadStats reads back as health.
		PlayerPrefs.SetInt("currentHealth", shipInfo.health);
	}

	void GetCargo()
	{
		int blueHumans = 0;
		int yellowHumans = 0;
		// Every child of the CargoHolder-tagged object is counted, and any type other than Blue
		// counts as Yellow.
		foreach(RectTransform child in GameObject.FindWithTag("CargoHolder").transform)
		{
			if(child.GetComponent<EjectHuman>().type == "Blue")
			{
				blueHumans++;
			}
			else
			{
				yellowHumans++;
			}
		}
		
		PlayerPrefs.SetInt("BlueHumans", blueHumans);
		PlayerPrefs.SetInt("YellowHumans", yellowHumans);
	}

	public void GetXpValues()
	{
		// Only Planet1, Planet2 and Planet4 set rates; Planet2, for example, gives 5 per Blue and
		// 25 per Yellow. On other levels the stored rates are left as they were, and the cargo
		// counts are written either way.
		if(Application.loadedLevelName.Equals("Planet1"))
		{
			PlayerPrefs.SetInt("BlueExperience", 1);
			PlayerPrefs.SetInt("YellowExperience", 5);
		}
		if(Application.loadedLevelName.Equals("Planet2"))
		{
			PlayerPrefs.SetInt("BlueExperience", 5);
			PlayerPrefs.SetInt("YellowExperience", 25);
		}
		if(Application.loadedLevelName.Equals("Planet4"))
		{
			PlayerPrefs.SetInt("BlueExperience", 10);
			PlayerPrefs.SetInt("YellowExperience", 50);
		}

		GetCargo();
	}
	
	void UseBeam () {
		if(currentBeamControls.IsBeamActive())
		{
			currentBeamControls.SetBeamActive(false);
		}
		else
		{
			currentBeamControls.SetBeamActive(true);
		}
	}
}
