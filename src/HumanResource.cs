/*
 * Drives one captive human: it walks back and forth between the wall markers, can be dragged, and
 * can glide back to a spot on the prison floor. Its xpVal is read from PlayerPrefs by colour and
 * is what DockingBay and RoomInformation add when they consume it through DestroyHuman. While
 * gliding it is untagged with its collider off, so their triggers ignore it until it lands and is
 * tagged "Resource" again.
 */
using UnityEngine;

public class HumanResource : MonoBehaviour
{
	public int xpVal;

	private float timeStartedLerping;
	public string type;
	private float timeTakenToLerp = 1f;
	private bool isLerping;
	private Vector2 startPos, endPos;
	private GameObject  lastBox,prison;
	private bool facingLeft;
	RaycastHit2D hit;
	private Vector2 rightWall, leftWall;
	public bool canWalk;
	GameObject splat;
	public Vector2 minX,maxX, yPos;
	public bool isMovingCam;
	// Use this for initialization
	void Start ()
	{
		facingLeft = false;
		canWalk = true;
		// Any type other than "Blue" takes the yellow value.
		if (type == "Blue") {
			xpVal = PlayerPrefs.GetInt ("BlueExperience");
		} else {
			xpVal = PlayerPrefs.GetInt("YellowExperience");
		}
		GetPositions ();
		splat = Resources.Load ("Prefabs/DEATH/UiSplat", typeof(GameObject)) as GameObject;

	}

	Vector2 GetPos(){
		Vector2 pos = new Vector2 (0,yPos.y);
		float xpos = Random.Range (minX.x, maxX.x);
		pos = new Vector2 (xpos, pos.y);

		return pos;
	}

	public void GetPositions(){
		minX = GameObject.Find ("Prison xMin").transform.position;
		maxX = GameObject.Find ("Prison xMax").transform.position;
		yPos = GameObject.Find ("Prison yPos").transform.position;
		// The glide target is picked only here, so every later glide ends at the same spot unless
		// GetPositions runs again.
		endPos = GetPos ();
		rightWall =  GameObject.Find ("RWall").transform.position;	
		leftWall = GameObject.Find ("LWall").transform.position;
	}
	public void FollowMouse ()
	{
		transform.position = Input.mousePosition;
		isLerping = false;
		canWalk = false;
	}

	public void DestroyHuman(){
		GameObject splatter = Instantiate (splat, transform.position, Quaternion.identity) as GameObject;
		splatter.transform.parent = transform.parent;
		ProgressTutorial ();
		// Cancels a pending glide so a consumed human does not start moving.
		CancelInvoke ("StartLerp");
		Destroy (GetComponent<BoxCollider2D> ());
		GetComponent<AudioSource> ().Play ();
		// Untagging and removing the collider keep rooms and the bay from consuming it again
		// during the 1.5 seconds before the object is destroyed, while its children are hidden and
		// the splat shows.
		tag = "Untagged";
		foreach (Transform child in transform) {
			child.gameObject.SetActive (false);
		}
		Invoke ("Destroy", 1.5f);
	}

	public void ProgressTutorial(){
		if (GameObject.FindGameObjectWithTag ("Tutorial")) {
			GameObject.FindGameObjectWithTag ("Tutorial").GetComponent<TutorialMessage> ().ProgressTutorial ("Resource");
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag.Equals ("Room")) {
			lastBox = other.gameObject;
		}
	}

	private void Destroy(){
		Destroy (gameObject);
	}

	public void MoveBackToPrison(){

		Invoke ("StartLerp", 0.1f);
	}

	public void StartLerp(){
		timeStartedLerping = Time.time;
		isLerping = true;
		startPos = transform.position;
		if (GetComponent<BoxCollider2D> ()) {
			GetComponent<BoxCollider2D> ().enabled = false;
		}
		tag = "Untagged";
		canWalk = false;
	}

	private void RotateLimbs(float yRot){
		transform.GetChild (0).GetChild (0).transform.rotation = Quaternion.Euler (0, yRot, 0);
	}

	void FixedUpdate(){
		// Within 15 units of a wall the human turns around, and the limb child is rotated 180
		// degrees about y when it faces left; it walks at 10 units per second.
		if (Vector2.Distance (transform.position, leftWall) < 15f) {
			facingLeft = false;
			RotateLimbs (0f);
		}
		if (Vector2.Distance (transform.position, rightWall) < 15f) {
			facingLeft = true;
			RotateLimbs (180f);
		}
		if (canWalk && !isMovingCam) {
			if (facingLeft) {
				transform.Translate (Vector2.left * Time.deltaTime * 10f);
			} else {
				transform.Translate (Vector2.right * Time.deltaTime * 10f);
			}
		}
		if (isLerping) {
			float timeSinceStarted = Time.time - timeStartedLerping;
			// Progress over one second: 0.5 seconds after StartLerp it is halfway from startPos to
			// endPos, and Vector2.Lerp clamps anything past 1.
			float percentageComplete = timeSinceStarted / timeTakenToLerp;

			transform.position = Vector2.Lerp (startPos, endPos, percentageComplete);
			// On arrival it is tagged "Resource" again, its collider is turned back on and it
			// resumes walking.
			if (percentageComplete >= 1.0f) {
				isLerping = false;
				if (GetComponent<BoxCollider2D> ()) {
					GetComponent<BoxCollider2D> ().enabled = true;
				}
				tag = "Resource";
				canWalk = true;
			}
		}
	}


	public void StopHuman(){
		canWalk = false;
	}
	public void ResumeWalking(){
		canWalk = true;
	}
}
