using UnityEngine;

/// <summary>
/// A laser shot or bomb of the player. It flies by its Rigidbody2D velocity, damages what it hits,
/// ends on a hit, the planet shield or the planet, and disappears after lifespan seconds.
/// </summary>
public class PlayerBullet : MonoBehaviour
{
	public int damage = 1;
	public float lifespan = 3F;
	public GameObject explosion;

	void Start()
	{
		Destroy(gameObject, lifespan);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.GetComponent<Cannon>())
		{
			// Cannons and generators lose one health per hit whatever the damage.
			other.GetComponent<Cannon>().TakeDamage();
			DestroyProjectile();
		}
		else if(other.GetComponent<Bunker>())
		{
			other.GetComponent<Bunker>().TakeDamage(damage);
			DestroyProjectile();
		}
		else if(other.GetComponent<HumanStats>())
		{
			other.GetComponent<HumanStats>().TakeDamage(damage);
			DestroyProjectile();
		}
		else if(other.GetComponent<BossShip>())
		{
			other.GetComponent<BossShip>().TakeDamage(damage);
			DestroyProjectile();
		}
		else if(other.tag.Equals("Shield") || other.tag.Equals("Planet"))
		{
			DestroyProjectile();
		}
	}

	public void DestroyProjectile()
	{
		Instantiate(explosion, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
