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

		PlayerLaser.Fire(transform, bomb, PlayerPrefs.GetInt("bombShot"), spreadAngle, speed, mousePosition);
	}
}
