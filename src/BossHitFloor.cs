/*
 * When this object's trigger touches a collider tagged Planet, it removes its own Rigidbody2D and
 * spawns the Splat2 prefab at double scale. The splat is raised half the prefab sprite's height
 * above this object's position, and then this object deactivates itself.
 */
using UnityEngine;

public class BossHitFloor : MonoBehaviour 
{
    //Spawns a splat whenever it hits the planet. 
	GameObject splatAnim;

	void Start () 
	{
		splatAnim = Resources.Load("Prefabs/DEATH/Splat2") as GameObject;
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag.Equals("Planet"))
		{
			Destroy(gameObject.GetComponent<Rigidbody2D>());
			GameObject splat = Instantiate(splatAnim, 
			                               new Vector2(transform.position.x, transform.position.y) + 
			                               new Vector2(0, (splatAnim.GetComponent<SpriteRenderer>().bounds.size.y /2)), 
			                               transform.rotation) as GameObject;
			splat.transform.localScale = new Vector3(2,2,1);
			gameObject.SetActive(false);
		}
	}

}
