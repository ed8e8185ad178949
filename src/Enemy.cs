using System;
using UnityEngine;

//The class that describes the Enemy behavior
public class Enemy : MonoBehaviour {
	protected Vector3 moveVect;										//The vector of object movement
	public Canvas canvas;											//Object to access the methods and variables of other classes
	public AudioClip hit;											//The sound of hit
	public AudioClip ball_hit;										//The sound of hit on ball
	protected GameObject[] marks;									//Undestroyed marks of our figure
	public PlayerController player;									//Object of the class PlayerController
	float initialSpeed;												//The initial speed of game object
	float speedWithoutSlow;											//Current speed depending on the number of iterations without slowing
	public float speed;												//Speed of game object
	protected Rigidbody rb;											//Rigid body
	public Vector startVect;										//Start vector of game object 
	Vector dirVect;													//Current vector of game object using Vector enum


	//The method describes the collision interaction between objects
	protected void OnCollisionEnter(Collision collision)
	{
		GameObject otherGameObject = collision.gameObject;
		if (otherGameObject.tag == "Player")						//If we collide with the player 
		{
			if (!otherGameObject.GetComponent<PlayerController>().isUndestroyed())	//If he is not in the invulnerable state
			{
				marks = GameObject.FindGameObjectsWithTag("Mark");					//Destroy our undestroyed marks
				for (int i = 0; i < marks.Length; i++)
				{
					marks[i].GetComponent<FieldPiece>().destroyMark();
				}
				player.disactivateCursor();											//Deactivate the joystick cursor
			}
			// The player's hit is reflected here once, so the check below leaves the player out.
			moveVect = vectorAlignment(Vector3.Reflect(moveVect, collision.contacts[0].normal));
		}
		// Bonuses are passed through without changing direction.
		if (otherGameObject.tag != "Bonus" && otherGameObject.tag != "Player")		//If we don't collide with bonus - invert speed vector
		{
			moveVect = vectorAlignment(Vector3.Reflect(moveVect, collision.contacts[0].normal));
		}
		if (!canvas.GetComponent<Sounds>().isMute())								//If we don't mute sound - playing hit sound
		{
			if (otherGameObject.name == "Sea enemy" || otherGameObject.name == "Land enemy")
			{
				AudioSource.PlayClipAtPoint(ball_hit, new Vector3 (20f, 30f, -2f));
			}
			else
			{
				AudioSource.PlayClipAtPoint(hit, new Vector3 (20f, 30f, -4f));
			}
		}
	}

	//Method called at the first frame for the object
	protected void Start()
	{
		// These layer pairs never collide for any enemy; the rule is set globally, not per object.
		Physics.IgnoreLayerCollision (10, 12);										//Setting physics collision
		Physics.IgnoreLayerCollision (9, 11);
		Physics.IgnoreLayerCollision (10, 15);
		Physics.IgnoreLayerCollision (9, 15);
		rb = gameObject.GetComponent<Rigidbody>();									//Initializing the rigid body
		setStartDirection();														//Setting the direction of movement
		// Speed is captured after setting the direction, so later scaling is relative to the
		// inspector value.
		initialSpeed = speed;														//Assigning the initial speed of game object
		speedWithoutSlow = speed;
	}

	protected void setStartDirection()												//This method sets the direction of game objects when one of the start Vectors is selected
	{
		switch (startVect)															//The choice depends on the enum Vector
		{
			case Vector.Randomize:														//If randomize (UpLeft or DownRight)
				int value = UnityEngine.Random.Range (0, 4);							//Choice of direction at random
				if (value == 0)
				{
					rb.velocity = new Vector3(speed, 0, speed);
					moveVect = new Vector3(speed, 0, speed);
					dirVect = Vector.UpRight;
				}
				if (value == 1)
				{
					rb.velocity = new Vector3(-speed, 0, -speed);
					moveVect = new Vector3(-speed, 0, -speed);
					dirVect = Vector.DownLeft;
				}
				if (value == 2) {
					rb.velocity = new Vector3(-speed, 0, speed);
					moveVect = new Vector3(-speed, 0, speed);
					dirVect = Vector.UpLeft;
				}
				if (value == 3) {
					rb.velocity = new Vector3(speed, 0, -speed);
					moveVect = new Vector3(speed, 0, -speed);
					dirVect = Vector.DownRight;
				}
				break;
			case Vector.UpLeft:														//Choosing from direction vector
				rb.velocity = new Vector3(-speed, 0, speed);
				moveVect = new Vector3(-speed, 0, speed);
				dirVect = startVect;
				break;
			case Vector.DownLeft:
				rb.velocity = new Vector3(-speed, 0, -speed);
				moveVect = new Vector3(-speed, 0, -speed);
				dirVect = startVect;
				break;
			case Vector.DownRight:
				rb.velocity = new Vector3(speed, 0, -speed);
				moveVect = new Vector3(speed, 0, -speed);
				dirVect = startVect;
				break;
			case Vector.UpRight:
				rb.velocity = new Vector3(speed, 0, speed);
				moveVect = new Vector3(speed, 0, speed);
				dirVect = startVect;
				break;
		}
	}

	//The method that see how the vector is directed and adjusts its direction to move at an angle multiple of 45 degrees (there is no strict correspondence to what was established earlier)
	protected Vector3 vectorAlignment(Vector3 tempVect)
	{
		tempVect = Vector3.Normalize (tempVect);
		// Any clearly diagonal vector is snapped to the 45 degree diagonal in its quadrant at the
		// current speed, so enemies always move on diagonals.
		if (tempVect.x > -1 && tempVect.x < 0 && tempVect.z > 0 && tempVect.z < 1) {
			dirVect = Vector.UpLeft;
			return new Vector3(-speed, 0, speed);
		}
		if (tempVect.x > -1 && tempVect.x < 0 && tempVect.z > -1 && tempVect.z < 0) {
			dirVect = Vector.DownLeft;
			return new Vector3(-speed, 0, -speed);
		}
		if (tempVect.x > 0 && tempVect.x < 1 && tempVect.z > -1 && tempVect.z < 0) {
			dirVect = Vector.DownRight;
			return new Vector3(speed, 0, -speed);
		}
		if (tempVect.x > 0 && tempVect.x < 1 && tempVect.z > 0 && tempVect.z < 1) {
			dirVect = Vector.UpRight;
			return new Vector3(speed, 0, speed);
		}

		int value = UnityEngine.Random.Range (0, 2);
		// An exact axis-aligned bounce picks one of the two neighbouring diagonals at random.
		if (tempVect.x == -1 && tempVect.z == 0) {
			if (value == 0) {
				dirVect = Vector.UpLeft;
				return new Vector3(-speed, 0, speed);
			}
			dirVect = Vector.DownLeft;
			return new Vector3(-speed, 0, -speed);
		}
		if (tempVect.x == 0 && tempVect.z == -1) {
			if (value == 0) {
				dirVect = Vector.DownLeft;
				return new Vector3(-speed, 0, -speed);
			}
			dirVect = Vector.DownRight;
			return new Vector3(speed, 0, -speed);
		}
		if (tempVect.x == 1 && tempVect.z == 0) {
			if (value == 0) {
				dirVect = Vector.DownRight;
				return new Vector3(speed, 0, -speed);
			}
			dirVect = Vector.UpRight;
			return new Vector3(speed, 0, speed);
		}
		if (tempVect.x == 0 && tempVect.z == 1) {
			if (value == 0) {
				dirVect = Vector.UpRight;
				return new Vector3(speed, 0, speed);
			}
			dirVect = Vector.UpLeft;
			return new Vector3(-speed, 0, speed);
		}
		// Anything else, such as a zero vector whose normalized form is zero, gets one of the four
		// diagonals at random.
		value = UnityEngine.Random.Range (0, 4);
		if (value == 0) {
			dirVect = Vector.UpRight;
			return new Vector3(speed, 0, speed);
		}
		if (value == 1) {
			dirVect = Vector.DownLeft;
			return new Vector3(-speed, 0, -speed);
		}
		if (value == 2) {
			dirVect = Vector.UpLeft;
			return new Vector3(-speed, 0, speed);
		}
		dirVect = Vector.DownRight;
		return new Vector3(speed, 0, -speed);
	}

	//Speed vector getter
	public Vector3 getVect()
	{
		// Components are rounded to three decimals, so 1.23456 reads back as 1.235.
		return new Vector3(Mathf.Round (1000 *moveVect.x) / 1000, 0, Mathf.Round (1000 * moveVect.z) / 1000);
	}

	//Speed getter
	public float getSpeed()
	{
		return speed;
	}

	//Direction getter
	public Vector getDir()
	{
		return dirVect;
	}

	//Initial speed getter
	public float getInitialSpeed()
	{
		return initialSpeed;
	}

	//Speed setter
	public void setSpeed(float koef)
	{
		speed *= koef;
		moveVect *= koef;
	}

	//Increase speed depending on the value of the iteration
	public void incSpeed(float iteration)
	{
		GameObject timerObject = GameObject.Find ("Timer (slowing)");				//Taking slowing timer
		float koef = 1f;
		if (timerObject.GetComponent<Timer> ().isActive ()) {						//If slowing mode was activated
			if (PlayerPrefs.HasKey ("Slow rate"))
				koef = 1.25f + PlayerPrefs.GetInt ("Slow rate") * 0.25f;
			else
				koef = 1.5f;			
		}
		// Each iteration adds 5 percent of the initial speed; for example 2 at iteration 4 gives 2
		// + 2*0.2 = 2.4.
		speedWithoutSlow = initialSpeed + initialSpeed * (iteration * 0.05f);		//Counting new speed relative to the initial speed
		speed = speedWithoutSlow / koef;
		// Only the signs of the old vector are kept; a zero component divides by zero and yields
		// NaN.
		moveVect = new Vector3(moveVect.x / Mathf.Abs (moveVect.x) * speed, 0, moveVect.z / Mathf.Abs (moveVect.z) * speed);
	}

	//Restore speed after slow
	public void normalizeSpeed()
	{
		// The ratio scales the vector back to full speed while keeping its direction, so speed
		// must not be zero here.
		float koef = speedWithoutSlow / speed;
		speed = speedWithoutSlow;
		moveVect *= koef;
	}

	//Slowdown the game object
	public void slowSpeed(float value)
	{
		speed /= value;
		moveVect /= value;
	}

	//Enum for game object direction
	public enum Vector{
		Randomize, UpLeft, DownLeft, DownRight, UpRight
	}
}
