/*
 * Shows a day counter taken from the "countdown" PlayerPrefs value, seeding it to 30 when unset;
 * e.g. 30 shows Day 0, and one second later the label punches and shows Day 1. When one day
 * remains, a warning sound starts and repeats every 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class FinaleCountdown : MonoBehaviour
{

	Text countdownText;
	void Start () {
		countdownText = GetComponent<Text> ();
		if (PlayerPrefs.GetInt ("countdown") == 0) {
			PlayerPrefs.SetInt ("countdown", 30);
		}
		countdownText.text = "Day " + (30-PlayerPrefs.GetInt("countdown")).ToString ();
		Invoke ("SetTime", 1f);
	}
	
	private void SetTime(){
		iTween.PunchScale (gameObject, new Vector3 (0.25f, 0.25f, 1), 1f);
		countdownText.text = "Day " + (31-PlayerPrefs.GetInt("countdown")).ToString ();
		if (PlayerPrefs.GetInt ("countdown") == 1) {
			GetComponent<AudioSource> ().Play ();

			PlayWarning ();
		}
	}
	private void PlayWarning(){
		transform.GetChild (0).GetComponent<AudioSource> ().Play ();
		Invoke ("PlayWarning", 3f);
	}
}
