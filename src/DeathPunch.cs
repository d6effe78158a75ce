using UnityEngine;

/// <summary>
/// Enabled on a dead human's loose part: knocks it away from the planet once and removes it a few
/// seconds later.
/// </summary>
public class DeathPunch : MonoBehaviour
{
	public float punchSpeed = 5F;
	public float lifetime = 3F;

	void OnEnable()
	{
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		if(!body)
		{
			body = gameObject.AddComponent<Rigidbody2D>();
		}
		// FauxGravityBody supplies the pull toward the planet instead of the world's downward gravity.
		body.gravityScale = 0;

		Vector2 outward = ((Vector2)(transform.position - GameObject.FindGameObjectWithTag("Planet").transform.position)).normalized;
		body.velocity = outward * punchSpeed;

		Destroy(gameObject, lifetime);
	}
}
