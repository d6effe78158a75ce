using UnityEngine;

/// <summary>
/// Fires the ship's laser: PlayerPrefs "laserShot" projectiles from the ship toward the world point
/// under the mouse, fanned out around the aim when there is more than one.
/// </summary>
public class PlayerLaser : MonoBehaviour
{
	public GameObject laser;
	public float speed = 20F;
	// Degrees between neighbouring shots.
	public float spreadAngle = 5F;

	public void ShootLaser(Vector3 mousePosition)
	{
		Fire(transform, laser, PlayerPrefs.GetInt("laserShot"), spreadAngle, speed, mousePosition);
		GetComponent<ShipControls>().shootSound.Play();
	}

	/// <summary>
	/// Fires shots projectiles from the ship toward the mouse. The fan is centred on the aim, so 3
	/// shots 5 degrees apart go at -5, 0 and 5 degrees. PlayerBomb fires its bombs the same way.
	/// </summary>
	public static void Fire(Transform ship, GameObject projectile, int shots, float spreadAngle, float speed, Vector3 mousePosition)
	{
		Vector2 target = Camera.main.ScreenToWorldPoint(mousePosition);
		Vector2 aim = (target - (Vector2)ship.position).normalized;

		for(int i = 0; i < shots; i++)
		{
			float offset = (i - (shots - 1) / 2F) * spreadAngle;
			Vector2 dir = Quaternion.Euler(0, 0, offset) * aim;
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

			GameObject shot = Instantiate(projectile, ship.position, Quaternion.Euler(0, 0, angle));
			shot.GetComponent<Rigidbody2D>().velocity = dir * speed;
		}
	}
}
