/*
 * Each physics step, turns this UI arrow toward where the Ship Beam Holder object appears on
 * screen, measured from the screen center.
 */
using UnityEngine;

public class LookAtMothership : MonoBehaviour {
	GameObject mothershipBeam;
	
	RectTransform arrowTrans;
	
	void Start () {
		mothershipBeam = GameObject.Find("Ship Beam Holder");
		
		arrowTrans = GetComponent<RectTransform>();
	}
	
	void FixedUpdate () {		
		Vector3 screenPos = Camera.main.WorldToScreenPoint((Vector3)mothershipBeam.transform.position);
		Vector3 screenCenter = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		
		// Atan2 takes the x offset and an inverted y offset, so a target straight right of center
		// gives 90 and one straight below gives 0; negative results are wrapped into 0..360.
		float angle = Mathf.Atan2(screenPos.x - screenCenter.x, Screen.height - screenPos.y - screenCenter.y) * 180 / Mathf.PI;
		if (angle < 0f) {
			angle += 360f;
		}
			
		Vector3 playerToTarget = mothershipBeam.transform.position - Camera.main.transform.position;
		Vector3 playerForward = Camera.main.transform.forward;
		float angle2 = Vector3.Angle(playerForward, playerToTarget) - 35f;
	
		// The rotation is mirrored only when the camera-to-target angle minus 35 comes out at
		// exactly 90 degrees.
		if (angle2 == 90f) {
			transform.localRotation = Quaternion.Euler(0, 0, -angle);
		}
		else {
			transform.localRotation = Quaternion.Euler(0, 0, angle);
		}
	}
}
