/*
 * Keeps the ship's spendable resource total in PlayerPrefs under "resources", adding each human's
 * xpVal when one is released over the bay and spending 5 per repaired health point. Every change
 * goes through UpdateUI, which rewrites the resource and health labels, also stores the total
 * under the object's name plus "resources", and asks every "Ship Icons" object to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class DockingBay : MonoBehaviour
{

	private int resourcesAvailable;
	public Text resourceText, shipHealthText;
	public GameObject repairUIHolder, repairButton;
	int startHealth;
	void Start()
	{	
		GetResourceCount ();
		UpdateUI ();
		// Baseline for the second check in AddHealth, which fires once current health reaches this
		// value plus 10; e.g. starting at 5 needs 15.
		startHealth = PlayerPrefs.GetInt ("currentHealth");
	}


	public void ShowUI(GameObject UI)
    {
        UI.SetActive(true);
    }

    public void hideUI(GameObject UI)
    {
        UI.SetActive(false);
    }

	private void GetResourceCount(){
		resourcesAvailable = PlayerPrefs.GetInt ("resources");
	}

	private void SetResourceCount(){
		PlayerPrefs.SetInt ("resources",resourcesAvailable);
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		if (other.tag.Equals("Resource"))
		{
			// The trigger fires on each physics step while overlapping, so a human is consumed
			// only once the mouse button is up and not while still being dragged across the bay.
			if (!Input.GetMouseButton (0)) {
				AddResource (other.gameObject);
				PlayerPrefs.SetInt ("resources", resourcesAvailable);
			}
		}
	}

	public void AddResource(GameObject current)
	{
		HumanResource resourceInfo = current.GetComponent<HumanResource>();

		resourceInfo.GetComponent<AudioSource> ().Play ();
		resourcesAvailable += resourceInfo.xpVal;
		UpdateUI ();
		resourceInfo.DestroyHuman ();
	}

	public void UpdateUI(){
		resourceText.text = resourcesAvailable.ToString ();
		shipHealthText.text = PlayerPrefs.GetInt ("currentHealth").ToString () + " / " + (PlayerPrefs.GetInt ("health").ToString ());
		GameObject[] shipUIIcons = GameObject.FindGameObjectsWithTag ("Ship Icons");
		PlayerPrefs.SetInt (gameObject.name+"resources",resourcesAvailable);
		foreach (GameObject shipIcon in shipUIIcons) {
			shipIcon.GetComponent<ShipStatInterface> ().UpdateInformation ();
		}
	}

	public void ShowRepairUI(bool showing){
		foreach (Transform child in repairUIHolder.transform) {
			child.gameObject.SetActive (showing);
		}
		repairButton.SetActive (!showing);
	}

	public void AddHealth(){
		int currentHealth = PlayerPrefs.GetInt ("currentHealth");
		// One point per call at 5 resources, and only below the stored maximum; e.g. 3/7 health
		// with 12 resources becomes 4/7 with 7 left.
		if (currentHealth < PlayerPrefs.GetInt ("health") && resourcesAvailable >= 5) {
			currentHealth++;
			PlayerPrefs.SetInt ("currentHealth", currentHealth);
			resourcesAvailable -= 5;
			SetResourceCount ();
			UpdateUI ();
			GetComponent<AudioSource> ().Play ();
			GameObject.FindGameObjectWithTag ("Achievements").GetComponent<SteamScript> ().UnlockAchi (14);
		}
		// Checked on every call, even when the repair above was refused.
		if (currentHealth >= startHealth + 10) {
			GameObject.FindGameObjectWithTag ("Achievements").GetComponent<SteamScript> ().UnlockAchi (15);
		}
	}
}
