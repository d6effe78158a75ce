using UnityEngine;

/// <summary>
/// One jaw of a crusher. It moves in toward the middle; when CrusherMiddle reports the jaws have
/// met it goes back to where it started, then comes in again.
/// </summary>
public class Crusher : MonoBehaviour
{
	public GameObject middle;
	public float speed;

	Vector2 startPos;
	bool isReturning;

	void Start()
	{
		startPos = transform.position;
	}

	void FixedUpdate()
	{
		if(isReturning)
		{
			transform.position = Vector2.MoveTowards(transform.position, startPos, speed * Time.deltaTime);
			// MoveTowards lands exactly on the target, so the jaw turns round at its start.
			if((Vector2)transform.position == startPos)
			{
				isReturning = false;
			}
		}
		else
		{
			transform.position = Vector2.MoveTowards(transform.position, middle.transform.position, speed * Time.deltaTime);
		}
	}

	/// <summary>
	/// Called every physics step while the jaws touch the middle; only the first call matters.
	/// </summary>
	public void ChangeForce()
	{
		isReturning = true;
	}
}
