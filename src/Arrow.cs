using UnityEngine;

/// <summary>
/// A tutorial arrow (tagged "Arrow"). tag is the tag of what it points at, so DestroyArrows can
/// tell which arrows to keep; parent is a UI arrow's target, target a world arrow's. A world arrow
/// stays where it started relative to its target and goes when the target does.
/// </summary>
public class Arrow : MonoBehaviour
{
	public new string tag;
	public GameObject parent;
	public GameObject target;

	bool followsTarget;
	Vector3 offset;

	void Start()
	{
		// Remembered here because a destroyed target later reads as null, like one never set.
		followsTarget = target;
		if(followsTarget)
		{
			offset = transform.position - target.transform.position;
		}
	}

	void Update()
	{
		if(!followsTarget)
		{
			return;
		}
		if(!target)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = target.transform.position + offset;
	}
}
