/*
 * Moves the player ship around a planet and keeps it facing that planet. FixedUpdate runs
 * TestMovement only while ShipStats.isTargetable is true, and StopMoving and GiveBackControl
 * toggle that same flag, which also gates ShipControls input. TestMovement moves with
 * Transform.Translate, keeping its own acceleration and coasting state in speedX, speedY, lastX
 * and lastY. Movement, SetMaxVelocity and the MoveTowards methods work on the Rigidbody2D instead,
 * with forces and clamped velocity.
 */
using UnityEngine;

public class ShipMovement : MonoBehaviour
{
	public GameObject planet;
	private ShipStats shipInfo;
	public float normalMovement;

	private Rigidbody2D shipRigid;
	private bool canGoLeft = true;
	private bool canGoRight = true;
	
	public bool canMove;
	
	public float maxX;
	public float maxY;

	Vector2 centre;

	Vector2 left;
	Vector2 right;
	Vector2 up;
	Vector2 down;

	private Vector2 moveDir;

	private float speedX;
	private float speedY;

	private string lastX;
	private string lastY;
	
void Start()
{
	left = -transform.right;
	right = transform.right;
	up = transform.up;
	down = -transform.up;
	// World position of the Centre object, read once; Movement treats it as the middle of an
	// 18-unit boundary.
	centre = GameObject.Find("Centre").transform.position;
	
	canMove = true;
	shipInfo = GetComponent<ShipStats>();
	shipRigid = GetComponent<Rigidbody2D>();


}

	void FixedUpdate()
	{
		if(shipInfo.isTargetable)
		{
			// Inside FixedUpdate, Time.deltaTime reports the fixed timestep, so the per-step speed
			// changes in TestMovement happen at a steady rate.
			TestMovement();
		}
	}

	public void Move (float x, float y) {
	}

	public void ResetSpeed () {
	}
	
	public void StopMoving()
	{
		shipInfo.isTargetable = false;
	}
	
	public void GiveBackControl()
	{
		print("allowed control");
		shipInfo.isTargetable = true;
	}
	
	// Update is called once per frame
	void Update () {
		moveDir = new Vector2(Input.GetAxisRaw("Horizontal"),Input.GetAxisRaw("Vertical")).normalized;
	}

	void TestMovement()
	{
		LookAtPlanet();
		float movementAmountX = 0.2f;
		float movementAmountY = 0.05f;
		float resetMultiplerX = 0.4f;
		float resetMultiplerY = 0.1f;
		
		// Translate defaults to local space and LookAtPlanet has just rotated the ship, so left
		// and right move around the planet while up and down move toward or away from it. speedX
		// is shared by both directions: the opposite key is ignored until the coasting speed
		// decays to zero. If both keys are held from rest, left wins because it runs first.
		if (RebindableInput.GetKey("left"))
		{
			if(!(lastX == "right" && speedX > 0))
			{
				lastX = "left";
				
				// speedX grows by 0.2 per step while it is below maxX, so it can end up to 0.2
				// above it; with maxX at 5 it takes 25 steps from rest.
				if(speedX < maxX)
				{
					speedX += movementAmountX;
				}
				transform.Translate(Vector2.left * Time.deltaTime * speedX);
			}
		} 
		
		if (RebindableInput.GetKey("right"))
		{
			if(!(lastX == "left" && speedX > 0))
			{
				lastX = "right";
				if(speedX < maxX)
				{
					speedX += movementAmountX;
				}
				transform.Translate(Vector2.right * Time.deltaTime * speedX);
			}
		}
		
		// Coasting after release: speed drops 0.4 per step and is clamped at zero, so from 5 the
		// ship stops after 13 steps and only then accepts the other direction.
		if(!RebindableInput.GetKey("left") && lastX == "left" && speedX > 0)
		{
			speedX -= resetMultiplerX;
			if(speedX < 0)
			{
				speedX = 0;
			}
			Vector2 temp = Vector2.left;
			transform.Translate(temp * Time.deltaTime * speedX);
		}
		if(!RebindableInput.GetKey("right") && lastX == "right" && speedX > 0)
		{
			speedX -= resetMultiplerX;
			if(speedX < 0)
			{
				speedX = 0;
			}
			Vector2 temp = Vector2.right;
			transform.Translate(temp * Time.deltaTime * speedX);
		}
		
		// Vertical movement follows the same scheme at slower rates, gaining 0.05 and losing 0.1
		// per step, and up wins when both keys are held from rest.
		if (RebindableInput.GetKey("up"))
		{
			if(!(lastY == "down" && speedY > 0))
			{
				lastY = "up";
				if(speedY < maxY)
				{
					speedY += movementAmountY;
				}
				
				transform.Translate(Vector2.up * Time.deltaTime * speedY);
			}
		}
		
		if (RebindableInput.GetKey("down"))
		{
			if(!(lastY == "up" && speedY > 0))
			{
				lastY = "down";
				if(speedY < maxY)
				{
					speedY += movementAmountY;
				}
				transform.Translate(Vector2.down * Time.deltaTime * speedY);
			}
		}
		
		if(!RebindableInput.GetKey("down") && lastY == "down" && speedY > 0)
		{
			speedY -= resetMultiplerY;
			if(speedY < 0)
			{
				speedY = 0;
			}
			Vector2 temp = Vector2.down;
			transform.Translate(temp * Time.deltaTime * speedY);
		}
		if(!RebindableInput.GetKey("up") && lastY == "up" && speedY > 0)
		{
			speedY -= resetMultiplerY;
			if(speedY < 0)
			{
				speedY = 0;
			}
			Vector2 temp = Vector2.up;
			transform.Translate(temp * Time.deltaTime * speedY);
		}
	}

	/// <summary>
	/// Force-based movement: the force is halved while the ship is invincible, and each axis is
	/// pushed only while its world velocity is inside the limit. The velocity is reversed beyond 18
	/// units from the centre, then clamped.
	/// </summary>
	public void Movement()
	{
		this.canGoLeft = true;
		this.canGoRight = true;
		
		float speed = normalMovement;
		if(shipInfo.isInvincible)
		{
			speed /= 2;
		}
		if(RebindableInput.GetKey("left") && this.canGoLeft)
		{
			if(this.shipRigid.velocity.x > -this.maxX)
			{
				this.shipRigid.AddForce(-this.transform.right * speed);
				this.shipRigid.AddForce(-this.transform.up * (-this.shipRigid.velocity.x / 4));
			}
		}
		if(RebindableInput.GetKey("right") && this.canGoRight)
		{
			if(this.shipRigid.velocity.x < this.maxX)
			{
				
				this.shipRigid.AddForce(this.transform.right * speed);
			}
		}
		if(RebindableInput.GetKey("up"))
		{
			if(this.shipRigid.velocity.y > -this.maxY)
			{
				this.shipRigid.AddForce(this.transform.up * speed);
			}
		}
		if(RebindableInput.GetKey("down"))
		{
			if(this.shipRigid.velocity.y < this.maxY)
			{
				
				this.shipRigid.AddForce(-this.transform.up * speed);
			}
		}
		
		if(Vector2.Distance(this.centre, this.transform.position) > 18)
		{
			this.shipRigid.velocity = -this.shipRigid.velocity;
		}

		this.SetMaxVelocity();
		print(shipRigid.velocity);
		this.LookAtPlanet();
	}
	
	/// <summary>
	/// Clamps each world velocity component into the range from -maxX to maxX and from -maxY to
	/// maxY.
	/// </summary>
	private void SetMaxVelocity()
	{
		if(shipRigid.velocity.x > maxX)
		{
			if(shipRigid.velocity.x > 0)
			{
				shipRigid.velocity = new Vector2(maxX, shipRigid.velocity.y);
			}
		}
		if(shipRigid.velocity.x < -maxX)
		{
			if(shipRigid.velocity.x < 0)
			{
				shipRigid.velocity = new Vector2(-maxX, shipRigid.velocity.y);
			}
		}
		if(shipRigid.velocity.y > maxY)
		{
			if(shipRigid.velocity.y > 0)
			{
				shipRigid.velocity = new Vector2(shipRigid.velocity.x, maxY);
			}
		}
		if(shipRigid.velocity.y < -maxY)
		{
			if(shipRigid.velocity.y < 0)
			{
				shipRigid.velocity = new Vector2(shipRigid.velocity.x, -maxY);
			}
		}
	}
	
	/// <summary>
	/// Brakes the x velocity with a unit force against its sign, and snaps it to zero once its
	/// magnitude is below 2, after which neither push applies.
	/// </summary>
	private void MoveTowardsX()
	{
		if(Mathf.Abs(this.shipRigid.velocity.x) < 2)
		{
			this.shipRigid.velocity = new Vector2(0, this.shipRigid.velocity.y);
		}
		if(this.shipRigid.velocity.x > 0)
		{
			this.shipRigid.AddForce(-this.transform.right, ForceMode2D.Force);
		}
		if(this.shipRigid.velocity.x < 0)
		{
			this.shipRigid.AddForce(this.transform.right, ForceMode2D.Force);
		}
	}

	private void MoveTowardsY()
	{
		if(Mathf.Abs(this.shipRigid.velocity.y) < 2)
		{
			this.shipRigid.velocity = new Vector2(this.shipRigid.velocity.x, 0);
		}
		if(this.shipRigid.velocity.y > 0)
		{
			this.shipRigid.AddForce(-this.transform.up, ForceMode2D.Force);
		}
		if(this.shipRigid.velocity.y < 0)
		{
			this.shipRigid.AddForce(this.transform.up, ForceMode2D.Force);
		}
	}
	
	void LookAtPlanet()
	{
		Vector3 dir = planet.transform.position - transform.position;
		dir.Normalize();
		// Rotating by angle+90 points local up away from the planet; with the planet straight
		// below, dir is (0,-1), angle is -90 and the rotation is zero, leaving local up as world
		// up.
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
    	transform.rotation = Quaternion.Euler(0, 0, angle+90);
	}
	
	void OnTriggerEnter2D(Collider2D other)
    {
    }
    
    void OnTriggerExit2D(Collider2D other)
    {
    }
    
    public bool GetLeftBool()
    {
        return this.canGoLeft;
    }
    public bool GetRightBool()
    {
        return this.canGoRight;
    }

}
