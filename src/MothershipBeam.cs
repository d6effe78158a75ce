using UnityEngine;

/// <summary>
/// The mothership's beam, child 0 of the "Ship Beam Holder". It starts inactive; when the player
/// flies into it the trip ends, the cargo is recorded and the Mothership scene loads.
/// </summary>
public class MothershipBeam : MonoBehaviour
{
	public void StartBeam()
	{
		gameObject.SetActive(true);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag.Equals("Player"))
		{
			other.GetComponent<ShipMovement>().StopMoving();
			other.GetComponent<ShipControls>().SaveState();
			other.GetComponent<ShipControls>().GetXpValues();

			// The mothership greets a returning ship with the daily message, not the death one.
			PlayerPrefsX.SetBool("died", false);
			PlayerPrefsX.SetBool("daily", true);
			// As a death sets the defeat tutorials, a return sets the first-resource one.
			GameObject.Find("TutorialObject").GetComponent<TutorialController>().firstResource = true;

			GameObject.Find("Fade").GetComponent<Fade>().StartLerping(Color.black);
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().currentTrackNumber = 2;
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().FadeOutMusic();
			GameObject.FindGameObjectWithTag("Music").GetComponent<MusicController>().Invoke("PlayTrack", 1F);

			// The one second delay lets the fade to black finish.
			Invoke("LoadMothership", 1F);
		}
	}

	void LoadMothership()
	{
		Application.LoadLevel("Mothership");
	}
}
