/*
 * Fades the Image on this object from its current color to a target color over one second,
 * stepping the blend in FixedUpdate. With isFadingIn set, it starts black and clears on Start. A
 * fade to black first asks the object tagged Achievements to check achievements.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour {
	private float timeTakenDuringLerp = 1f;
	
	private bool isLerping;
	private Color endColor;
	private Color startColor;
	
	
	private float timeStartedLerping;
	
	public bool isFadingIn = false;
	private Image fadeImage;
	
	void Start () {
		fadeImage = GetComponent<Image>();
		
		if (isFadingIn) {
			fadeImage.color = Color.black;
			StartLerping(Color.clear);
		}
	}
	
	public void StartLerping (Color endCol) {
		if (endCol == Color.black) {
			if (GameObject.FindGameObjectWithTag("Achievements")) {
				GameObject.FindGameObjectWithTag("Achievements").GetComponent<SteamScript>().CheckAchievements();
			}
		}
		endColor = endCol;
		startColor = fadeImage.color;
		
		timeStartedLerping = Time.time;
		
		isLerping = true;
	}
	
	void FixedUpdate () {
		if (isLerping) {
			float timeSinceStarted = Time.time - timeStartedLerping;
			// Progress runs from 0 to 1 over timeTakenDuringLerp; e.g. 0.5 s after the start the
			// color is halfway, and Color.Lerp clamps anything past 1.
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
			
			fadeImage.color = Color.Lerp(startColor, endColor, percentageComplete);
			
			if (percentageComplete >= 1) {
				isLerping = false;
			}
		}
	}
}
