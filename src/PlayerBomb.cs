using UnityEngine;

/// <summary>
/// Drops the ship's bombs once they are unlocked: PlayerPrefs "bombShot" bombs from the ship toward
/// the world point under the mouse, fanned out around the aim when there is more than one.
/// </summary>
public class PlayerBomb : MonoBehaviour
{
	public GameObject bomb;
	public float speed = 10F;
	// Degrees between neighbouring bombs.
	public float spreadAngle = 10F;

	public void ShootBomb(Vector3 mousePosition)
	{
		// "bombAvailable" is set to 1 by the Weapons and Shields room at level 5.
		if(PlayerPrefs.GetInt("bombAvailable") != 1)
		{
			return;
		}

		Vector2 target = Camera.main.ScreenToWorldPoint(mousePosition);
		Vector2 aim = (target - (Vector2)transform.position).normalized;
		int shots = PlayerPrefs.GetInt("bombShot");

		for(int i = 0; i < shots; i++)
		{
			float offset = (i - (shots - 1) / 2F) * spreadAngle;
			Vector2 dir = Quaternion.Euler(0, 0, offset) * aim;
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

			GameObject shot = Instantiate(bomb, transform.position, Quaternion.Euler(0, 0, angle));
			shot.GetComponent<Rigidbody2D>().velocity = dir * speed;
		}
	}
}
