using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Persistent controller that, on each scene load, shows at most one tutorial prefab from its flags
/// and stored preferences, plus a boss tutorial on Planet3 or a death or daily message on the
/// Mothership scene.
/// </summary>
public class TutorialController : MonoBehaviour {
	public bool mothershipIntro;
	public bool choosingPlanet;
	public bool firstPlanet;
	public bool mothershipTutorial;
	public bool firstDefeat;
	public bool firstResource;
	public bool unlockedBombs;
	

	public GameObject currentTutorial;
	
	public List<GameObject> tutorials;
	public List<GameObject> bosstutorials;
	GameObject blankMessage;

	private bool hasShownMessage;
	public float timeStarted;
	bool hasShownTutorial;

	private void Start(){
		// The time is recorded before the duplicate check, so each instance can compare itself
		// with the others.
		timeStarted = Time.time; 
		CheckForOtherControllers ();
		hasShownMessage = false;
		DontDestroyOnLoad(this);
		blankMessage = Resources.Load ("Prefabs/UI/Tutorials/Blank", typeof(GameObject)) as GameObject;
	}

	/// <summary>
	/// Every tagged controller is compared by start time, and only one started strictly earlier
	/// makes this one destroy itself. The strict comparison keeps a controller from removing itself
	/// when it meets its own entry.
	/// </summary>
	private void CheckForOtherControllers(){
		GameObject[] foundTutorialManagers = GameObject.FindGameObjectsWithTag ("TutorialManager");
		for (int i = 0; i < foundTutorialManagers.Length; i++) {
			if(foundTutorialManagers[i].GetComponent<TutorialController>().timeStarted < timeStarted){
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// The death message has priority: if "died" is set, the daily check is skipped.
	/// </summary>
	void ShowMessage(){
		hasShownMessage = true;

		//Create death message
		if(PlayerPrefsX.GetBool("died")){
			CreateMessage("death");
			return;
		}

		//Create daily message
		if(PlayerPrefsX.GetBool("daily")){
			// The daily message appears only when at least one human count is positive, but the
			// method returns either way.
			if(PlayerPrefs.GetInt("BlueHumans") > 0 || PlayerPrefs.GetInt("YellowHumans") > 0){
				CreateMessage("daily");
			}
			return;
		}

	}

	/// <summary>
	/// This clears only the in-memory flags; the stored preference values are left as they are.
	/// </summary>
	public void ResetTutorials()
	{
		mothershipIntro = false;
		choosingPlanet = false;
		firstPlanet = false;
		mothershipTutorial = false;
		firstDefeat = false;
		firstResource = false;
		unlockedBombs = false;
	}

	void OnLevelWasLoaded()
	{
		// The per-scene guards are cleared first, so the checks below can show a tutorial or
		// message again in the new scene.
		hasShownMessage = false;
		hasShownTutorial = false;
		CheckTutorials();
		CreateBossTutorial();
	}
	
	/// <summary>
	/// The branch order sets priority, so at most one tutorial is shown per call. Each one needs
	/// its field flag, its stored preference and a matching scene. The tutorials list must hold at
	/// least seven entries in this fixed order.
	/// </summary>
	public void CheckTutorials(){        

        Scene scene = SceneManager.GetActiveScene();

        if(mothershipIntro == true && ShouldShowTutorial("mothershipIntro") == true && scene.name.Equals("Mothership")){
            hasShownTutorial = true;
        	currentTutorial = tutorials[0];
        	InstantiateTutorial();
        	// Clearing the stored preference stops this tutorial from appearing on later loads.
        	MakeTutorialDone("mothershipIntro");
        }else if(choosingPlanet == true && ShouldShowTutorial("choosingPlanet") == true && scene.name.Equals("PlanetSelect")){
            hasShownTutorial = true;
        	currentTutorial = tutorials[1];
        	InstantiateTutorial();
        	MakeTutorialDone("choosingPlanet");
        }else if(firstPlanet == true && ShouldShowTutorial("firstPlanet") == true && scene.name.Equals("Planet1")){
            hasShownTutorial = true;
        	currentTutorial = tutorials[2];
        	InstantiateTutorial();
        	MakeTutorialDone("firstPlanet");
        }else if(firstDefeat == true && ShouldShowTutorial("firstDefeat") == true && scene.name.Equals("Mothership")){
            hasShownTutorial = true;
        	currentTutorial = tutorials[3];
        	InstantiateTutorial();
        	MakeTutorialDone("firstDefeat");
        }else if(mothershipTutorial == true && ShouldShowTutorial("mothershipTutorial") == true && scene.name.Equals("Mothership")){
            hasShownTutorial = true;
        	currentTutorial = tutorials[4];
        	InstantiateTutorial();
        	MakeTutorialDone("mothershipTutorial");
        }else if(firstResource == true && ShouldShowTutorial("firstResource") == true && scene.name.Equals("Mothership")){
            hasShownTutorial = true;
        	currentTutorial = tutorials[5];
        	InstantiateTutorial();
        	MakeTutorialDone("firstResource");
        }else if(unlockedBombs == true && ShouldShowTutorial("unlockedBombs") == true && (scene.name.Equals("Planet1") || scene.name.Equals("Planet2") || scene.name.Equals("Planet4"))){
            hasShownTutorial = true;
        	currentTutorial = tutorials[6];
        	InstantiateTutorial();
        	MakeTutorialDone("unlockedBombs");
        }else{
        	// A message is shown only on the Mothership scene when no tutorial was shown. In any
        	// other case the flag is set, so no message appears later in this scene.
        	if(!hasShownTutorial && scene.name.Equals("Mothership") && !hasShownMessage){
        		ShowMessage();
        	}else{
                hasShownMessage = true;
            }
        }
	}


	private void InstantiateTutorial(){
		// SetParent keeps the world position, which changes local values, so the scale and
		// anchored position are set again after parenting.
		GameObject tutorialObject = Instantiate(currentTutorial, currentTutorial.GetComponent<RectTransform>().anchoredPosition, currentTutorial.transform.rotation) as GameObject;
		tutorialObject.transform.SetParent(GameObject.Find("Canvas").transform);
		tutorialObject.transform.localScale = new Vector3(1,1,1);
		tutorialObject.GetComponent<RectTransform>().anchoredPosition = currentTutorial.GetComponent<RectTransform>().anchoredPosition;
		// The fade overlay is moved back to the end so it stays drawn above the new tutorial.
		MakeFadeLastChild ();
	}

	/// <summary>
	/// This runs apart from CheckTutorials, so on Planet3 a boss tutorial can appear alongside a
	/// regular one.
	/// </summary>
	private void CreateBossTutorial(){
		if(Application.loadedLevelName.Equals("Planet3")){
			// Only a countdown value of exactly 1 picks the first boss tutorial. Any other value,
			// including 0 when the key is absent, picks the second.
			if(PlayerPrefs.GetInt("countdown") == 1){
			currentTutorial = bosstutorials[0];
		}else{
			currentTutorial = bosstutorials[1];
		}
		InstantiateTutorial();
		}
	}

	private void CreateMessage(string type){
		GameObject messageObject = Instantiate(blankMessage, blankMessage.GetComponent<RectTransform>().anchoredPosition, blankMessage.transform.rotation) as GameObject;
		messageObject.transform.SetParent(GameObject.Find("Canvas").transform);
		messageObject.transform.localScale = new Vector3(1,1,1);
		messageObject.GetComponent<RectTransform>().anchoredPosition = blankMessage.GetComponent<RectTransform>().anchoredPosition;
		// The type string, "death" or "daily" here, is handed to TutorialMessage, which uses it to
		// decide what to display.
		messageObject.GetComponent<TutorialMessage>().messageType = type;
		messageObject.GetComponent<TutorialMessage>().isNotInteractableMessage = false;
		MakeFadeLastChild ();
	}

	void MakeFadeLastChild(){
		foreach (Transform transform in GameObject.Find("Canvas").transform) {
			if(transform.name.Equals("Fade")){
				GameObject canvas = transform.transform.parent.gameObject;
				// Detaching and re-attaching makes the fade overlay the Canvas's last child, so it
				// renders above its siblings.
				transform.parent = null;
				transform.SetParent(canvas.transform);
				transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
			}
		}
	}

	void MakeTutorialDone(string tutorialName){
		// A stored true means "still to show", so setting false marks the tutorial done.
		PlayerPrefsX.SetBool (tutorialName, false);
	}

	bool ShouldShowTutorial(string tutorialName){
		return PlayerPrefsX.GetBool (tutorialName);
	}

	/// <summary>
	/// This copies the stored preferences into the field flags that CheckTutorials tests.
	/// </summary>
	void LoadTutorials(){
		mothershipIntro = PlayerPrefsX.GetBool ("mothershipIntro");
		choosingPlanet = PlayerPrefsX.GetBool ("choosingPlanet");
		firstPlanet = PlayerPrefsX.GetBool ("firstPlanet");
		mothershipTutorial = PlayerPrefsX.GetBool ("mothershipTutorial");
		firstDefeat = PlayerPrefsX.GetBool ("firstDefeat");
		firstResource = PlayerPrefsX.GetBool ("firstResource");
		unlockedBombs = PlayerPrefsX.GetBool ("unlockedBombs");
	}

	
}
