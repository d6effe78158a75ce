using UnityEngine;

/// <summary>
/// A tutorial arrow (tagged "Arrow"). tag is the tag of what it points at, so DestroyArrows can
/// tell which arrows to keep; parent is a UI arrow's target, target a world arrow's. The arrow
/// stays where it started relative to what it points at and goes when that does.
/// </summary>
public class Arrow : MonoBehaviour
{
	public new string tag;
	public GameObject parent;
	public GameObject target;

	GameObject followed;
	bool follows;
	Vector3 offset;

	void Start()
	{
		followed = target ? target : parent;
		// Remembered here because a destroyed target later reads as null, like one never set.
		follows = followed;
		if(target)
		{
			offset = transform.position - target.transform.position;
		}
		else if(parent)
		{
			// A UI arrow's message is still growing from zero scale here, so its place is the one
			// TutorialMessage gives it: one arrow-height above the object.
			offset = new Vector3(0, GetComponent<RectTransform>().sizeDelta.y, 0);
		}
	}

	void Update()
	{
		if(!follows)
		{
			return;
		}
		if(!followed)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = followed.transform.position + offset;
	}
}
