using UnityEngine;

/// <summary>
/// Destroys its object timer seconds after it starts.
/// </summary>
public class DestroyAfterTime : MonoBehaviour
{
	public float timer;

	void Start()
	{
		Destroy(gameObject, timer);
	}
}
