using UnityEngine;

/// <summary>
/// Keeps the main camera on the player ship, turned with it. Following the rotation pauses while a
/// hit shakes the camera.
/// </summary>
public class CameraMovement : MonoBehaviour
{
	GameObject player;
	bool followsRotation = true;

	// Matches the screen shake ShipStats starts on a hit.
	private float shakeDuration = 0.2F;

	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player");
	}

	void LateUpdate()
	{
		transform.position = new Vector3(player.transform.position.x, player.transform.position.y, transform.position.z);
		if(followsRotation)
		{
			transform.rotation = player.transform.rotation;
		}
	}

	public void StopFollowingRotation()
	{
		followsRotation = false;
		// A new hit restarts the pause.
		CancelInvoke("FollowRotation");
		Invoke("FollowRotation", shakeDuration);
	}

	void FollowRotation()
	{
		followsRotation = true;
	}
}
