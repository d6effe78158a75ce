using UnityEngine;

/// <summary>
/// Enabled on a dead human's loose part: pulls it toward the planet's centre until it lands.
/// </summary>
public class FauxGravityBody : MonoBehaviour
{
	public float gravity = 10F;

	GameObject planet;

	void Start()
	{
		planet = GameObject.FindGameObjectWithTag("Planet");
	}

	void FixedUpdate()
	{
		// The Rigidbody2D is the one DeathPunch gives the part when both are enabled.
		Vector2 towardCentre = ((Vector2)(planet.transform.position - transform.position)).normalized;
		GetComponent<Rigidbody2D>().AddForce(towardCentre * gravity);
	}

	// Unity sends contact messages to disabled behaviours too, so a part of a living human that
	// touches the planet is left alone.
	void OnTriggerEnter2D(Collider2D other)
	{
		if(enabled && other.tag.Equals("Planet"))
		{
			Land();
		}
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		if(enabled && other.collider.tag.Equals("Planet"))
		{
			Land();
		}
	}

	void Land()
	{
		// Without its body the part rests where it landed until DeathPunch removes it.
		Destroy(GetComponent<Rigidbody2D>());
		enabled = false;
	}
}
