/*
 * Drives the player ball: each Update turns swipe touches, keys or a joystick direction into a
 * four-flag direction map, and playerMove turns that map into velocity plus a rolling rotation.
 * FixedUpdate asks fm for the FieldPiece under the ball inside the field rectangle, marking pieces
 * as it passes and losing a life on a piece named Old mark. Leaving the rectangle after being off
 * ground sets check, so fm.checkField runs. The grounded flag limits which turns are accepted and
 * switches the ball between layers 16 and 17. disactivateCursor handles a lost life and counts
 * toward last chance or game over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {

	public float speed = 5f;
	private int lifes = 3;
	private bool check;
	private bool grounded = true;
	/// <summary>
	/// Direction flags Right, Left, Down and Up, all created in Start; the move methods leave at
	/// most one of them true, and checkDirection and setDirection index it by these names.
	/// </summary>
	private Dictionary<string, bool> key = new Dictionary<string, bool>();
	/// <summary>
	/// Holds the Joystick and Swipe flags; Start fills it only when the saved ControlType is one of
	/// those two strings, and setTypeControl ignores any other string.
	/// </summary>
	private Dictionary<string, bool> typeControl = new Dictionary<string, bool>();
	private List<Vector2> touchPositions = new List<Vector2>();
	public Canvas canvas;
	public AudioClip change_land;
	public AudioClip dead;
	public Canvas pause;
	public GameObject camera;
	public TaskSystem ts;

	private PauseMenu game;
	private Rigidbody rb;
	private JoystickController joystick;
	public FieldManager fm;
	private bool undestroyed;
	private float initialSpeed;
	private bool playerDead;
	/// <summary>
	/// rot_x and rot_y accumulate roll angles in degrees; prevX and prevZ hold the position from
	/// the previous Update and are what clashWithBonus restores.
	/// </summary>
	private float x_move_velocity, y_move_velocity, dx, dy, curX, curZ, prevX, prevZ, rot_x, rot_y, length;
	private FieldPiece piece;
	private FieldPiece old_piece;
	private Transform myTransform;
	private bool lastChanceUsed;
	private bool tap;

	private Vector2 fp;
	private Vector2 lp;
	private float dragDistance;

	void Start () {
		// dragDistance is a tenth of the screen height, so a 1080 px screen needs a swipe longer
		// than 108 px. length is scale.x times 3.14, the circumference of a ball of that diameter,
		// so distance rolled divided by length times 360 gives degrees of roll.
		myTransform = transform;

		// for swipe
		dragDistance = Screen.height*10/100;

		// for rotating
		length = myTransform.localScale.x * 3.14f;

		// for layers
		Physics.IgnoreLayerCollision(13, 15);

		// The ball is on layer 16 when off ground and 17 when grounded (see changeGrounded). Both
		// layers ignore layers 12, 11 and 14, while 16 also ignores 9 and 17 also ignores 10, so
		// the current layer decides what the ball hits.
		Physics.IgnoreLayerCollision(16, 12);
		Physics.IgnoreLayerCollision(17, 12);

		Physics.IgnoreLayerCollision(16, 11);
		Physics.IgnoreLayerCollision(17, 11);

		Physics.IgnoreLayerCollision(16, 14);
		Physics.IgnoreLayerCollision(17, 14);

		Physics.IgnoreLayerCollision(9, 16);
		Physics.IgnoreLayerCollision(10, 17);

		gameObject.layer = 17;


		// The material comes from the Skins storage object, using the index saved under Choosen
		// ball.
		Material skin = GameObject.Find("Skins storage").GetComponent<SkinsStorage>().getCurrSkin(PlayerPrefs.GetInt("Choosen ball"));
		gameObject.GetComponent<MeshRenderer>().material = skin; 

		// A missing Lifes key gives 2, replacing the field's 3. A saved Speed level is offset by
		// 2, so level 3 gives speed 5, and a missing key gives 4. initialSpeed keeps this value
		// for normalizeSpeed.
		if (PlayerPrefs.HasKey("Lifes")) {
			lifes = (PlayerPrefs.GetInt("Lifes"));
		} else lifes = 2;
		if (PlayerPrefs.HasKey("Speed")) {
			speed = (PlayerPrefs.GetInt("Speed")+2);
		} else speed = 4f;
		initialSpeed = speed;
		key ["Right"] = false;
		key ["Left"] = false;
		key ["Down"] = false;
		key ["Up"] = false;
		if (!PlayerPrefs.HasKey("ControlType")) {
			PlayerPrefs.SetString("ControlType", "Swipe");
		}

		if (PlayerPrefs.GetString("ControlType") == "Joystick") {
			typeControl["Joystick"] = true;
			typeControl["Swipe"] = false;
		}

		if (PlayerPrefs.GetString("ControlType") == "Swipe") {
			typeControl["Joystick"] = false;
			typeControl["Swipe"] = true;
		}

		curX = myTransform.position.x;
		curZ = myTransform.position.z;
		prevX = curX;
		prevZ = curZ;
		// Both pause and camera must be assigned in the inspector, because their components are
		// fetched here.
		game = pause.GetComponent<PauseMenu> ();
		rb = gameObject.GetComponent<Rigidbody> ();
		joystick = camera.GetComponent<JoystickController>();

		old_piece = null;
	}

	void FixedUpdate() {
		curX = myTransform.position.x;
		curZ = myTransform.position.z;
		// Inside this rectangle, x from 3.5 up to but not including 36.5 and z above 3.500001 up
		// to 26.5, the ball is over a piece that fm.getPiece can return.
		if (curX < 36.5f &&
			curZ <= 26.5f &&
			curX >= 3.5f &&
			curZ > 3.500001f)
		{
			piece = fm.getPiece(curX, curZ);
			// The return skips the old_piece update, so the Old mark piece is not recorded as the
			// last piece.
			if (piece.name == "Old mark") {
				clashWithMark();
				return;
			} else {
				piece.checkPiece ();
				// When the ball moves onto a different piece, the one it left gets setOldMark, so
				// marks trail one piece behind. The first step inside the rectangle, with
				// old_piece null, marks nothing.
				if (old_piece != piece && old_piece != null) {
					old_piece.setOldMark ();
				}
			}
			old_piece = piece;
		} else {
			// The ball ends up outside the rectangle after being off ground, so check is set. It
			// stays set until changeCheck is called with false, and fm.checkField runs on every
			// physics step meanwhile.
			if (!grounded) {
				check = true;
			}
			changeGrounded (true);
			old_piece = null;
		}
		if (check) {
			fm.checkField ();
		}
	}

	void Update () {
		// prevX and prevZ copy the values FixedUpdate last wrote, so they lag the live position by
		// up to one physics step.
		if (!game.isPaused()) {
			if (typeControl["Swipe"]) {
				// for android and ios
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
					swipeControl ();
				} else {
					swipeControlEmulator ();
				}

			} else if (typeControl["Joystick"]) {
				joystickControl(joystick.getDirection());
			}
			if (!playerDead) {
				playerMove ();
			}

			prevX = curX;
			prevZ = curZ;
		}
	}

	/// <summary>
	/// Left wins over Right, then Up, then Down. With speed 5, length 3.14 and a 0.02 s frame, the
	/// roll grows by 5/3.14*360*0.02, about 11.5 degrees per frame.
	/// </summary>
	void playerMove() {
		if (!check) {
			if (key["Left"]) {
				x_move_velocity = -speed;
				y_move_velocity = 0;
				rot_x = 0;
				rot_y += speed / length * 360 * Time.deltaTime; 	
			} else if (key["Right"]) {
				x_move_velocity = speed;
				y_move_velocity = 0;
				rot_x = 0;
				rot_y -= speed / length * 360 * Time.deltaTime; 
			} else if (key["Up"]) {
				y_move_velocity = speed;
				x_move_velocity = 0;
				rot_x += speed / length * 360 * Time.deltaTime; 
			} else if (key["Down"]) {
				y_move_velocity = -speed;
				x_move_velocity = 0;
				rot_x -= speed / length * 360 * Time.deltaTime;
			} else if (grounded) {
				y_move_velocity = 0;
				x_move_velocity = 0;
			}

			rb.velocity = new Vector3(x_move_velocity, 0, y_move_velocity);
			myTransform.rotation = Quaternion.Euler(rot_x, 0, rot_y);
		} else {
			// While check is set, velocity is zeroed and the position steps speed/60 per Update
			// with y pinned at 0.28. The roll step speed/length*6 equals the velocity branch at 60
			// frames per second.
			rb.velocity = new Vector3(0, 0, 0);
			if (key["Left"]) {
				myTransform.position = new Vector3(myTransform.position.x - speed / 60, 0.28f, myTransform.position.z);
				rot_x = 0;
				rot_y += speed / length * 6;
			} else if (key["Right"]) {
				myTransform.position = new Vector3(myTransform.position.x + speed / 60, 0.28f, myTransform.position.z);
				rot_x = 0;
				rot_y -= speed / length * 6;
			} else if (key["Up"]) {
				myTransform.position = new Vector3(myTransform.position.x, 0.28f, myTransform.position.z + speed / 60);
				rot_x += speed / length * 6;
			} else if (key["Down"]) {
				myTransform.position = new Vector3(myTransform.position.x, 0.28f, myTransform.position.z - speed / 60);
				rot_x -= speed / length * 6;
			} else if (grounded) {
				myTransform.position = new Vector3(myTransform.position.x, 0.28f, myTransform.position.z);
			}
			myTransform.rotation = Quaternion.Euler(rot_x, 0, rot_y);
		}
	}

	/// <summary>
	/// fp is recorded at touch start and compared at touch end. Example: with dragDistance 108, dx
	/// 150 and dy -40 exceed the threshold on x and x dominates, so the ball moves right. A shorter
	/// touch calls stayMove and raises tap for checkTap.
	/// </summary>
	void swipeControl() {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began)
			{
				fp = touch.position;
			}

			if (touch.phase == TouchPhase.Ended)
			{
				lp = touch.position;
				if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance)
				{
					if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
					{
						if (lp.x > fp.x)
						{
							rightMove();
						}
						else
						{
							leftMove();
						}
					}
					else
					{
						if (lp.y > fp.y)
						{
							upMove();
						}
						else
						{
							downMove();
						}
					}
				} else 
				{
					stayMove();
					tap = true;
				}
			}
		}
	}

	/// <summary>
	/// GetKey reports held keys, and the first matching pair in the order left, right, up, down
	/// wins.
	/// </summary>
	void keyboardControl() {
		if (Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.LeftArrow)) {
			leftMove();
		} else if (Input.GetKey (KeyCode.D) || Input.GetKey (KeyCode.RightArrow)) {
			rightMove();
		} else if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.UpArrow)) {
			upMove();
		} else if (Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.DownArrow)) {
			downMove();
		}
	}

	// for emulting mobile platform on PC
	void swipeControlEmulator() {
		// GetKeyDown fires once per press, so each key press acts like one swipe, and Space stands
		// in for a tap.
		if (Input.GetKeyDown (KeyCode.A) || Input.GetKeyDown (KeyCode.LeftArrow)) {
			leftMove();
		} else if (Input.GetKeyDown (KeyCode.D) || Input.GetKeyDown (KeyCode.RightArrow)) {
			rightMove();
		} else if (Input.GetKeyDown (KeyCode.W) || Input.GetKeyDown (KeyCode.UpArrow)) {
			upMove();
		} else if (Input.GetKeyDown (KeyCode.S) || Input.GetKeyDown (KeyCode.DownArrow)) {
			downMove();
		} else if (Input.GetKeyDown (KeyCode.Space)) {
			stayMove ();
			tap = true;
		}
	}

	/// <summary>
	/// A direction string other than these five leaves the flags unchanged.
	/// </summary>
	void joystickControl(string direction) {
		if (direction == "Left") {
			leftMove();
		} 
		if (direction == "Right") {
			rightMove();
		}
		if (direction == "Up") {
			upMove();
		}
		if (direction == "Down") {
			downMove();
		}
		if (direction == "Stay") {
			stayMove ();
		}
	}

	/// <summary>
	/// While grounded any direction is accepted. Off ground, the exact reverse is refused: if the
	/// ball is moving Right in the air, leftMove does nothing. The same rule holds in the other
	/// three move methods.
	/// </summary>
	void leftMove() {
		if (grounded || !key["Right"]) {
			key["Right"] = false;
			key["Left"] = true;
			key["Down"] = false;
			key["Up"] = false;
		}
	}

	void rightMove() {
		if (grounded || !key["Left"]) {
			key["Right"] = true;
			key["Left"] = false;
			key["Down"] = false;
			key["Up"] = false;
		}
	}

	void upMove() {
		if (grounded || !key["Down"]) {
			key["Right"] = false;
			key["Left"] = false;
			key["Down"] = false;
			key["Up"] = true;
		}
	}

	void downMove() {
		if (grounded || !key["Up"]) {
			key["Right"] = false;
			key["Left"] = false;
			key["Down"] = true;
			key["Up"] = false;
		}
	}

	void stayMove() {
		// Off ground, a stop request is ignored, so the ball keeps its direction.
		if (grounded) {
			key["Right"] = false;
			key["Left"] = false;
			key["Down"] = false;
			key["Up"] = false;
		}
	}

	void clashWithMark() {
		GameObject[] obj;
		// Every Mark-tagged piece is cleared before the life is lost.
		obj = GameObject.FindGameObjectsWithTag("Mark");
		for(int i=0; i < obj.Length; i++)
		{
			obj[i].GetComponent<FieldPiece>().destroyMark();
		}
		disactivateCursor ();
	}

	public bool isGrounded() {
		return grounded;
	}

	/// <summary>
	/// The layer change takes effect through the IgnoreLayerCollision pairs set in Start.
	/// </summary>
	public void changeGrounded(bool flag) {
		grounded = flag;
		if (grounded) {
			gameObject.layer = 17;
		} else {
			gameObject.layer = 16;
		}
	}

	public bool isCheck() {
		return check;
	}

	public void changeCheck(bool flag) {
		check = flag;
		// The clip is skipped when the ball sits exactly at the spawn point x 20, z 2 used by
		// locateCursor, or when sound is muted.
		if (myTransform.position.x != 20 || myTransform.position.z != 2) {
			if (!canvas.GetComponent<Sounds> ().isMute ()) {
				AudioSource.PlayClipAtPoint (change_land, new Vector3 (20, 30, 0));
			}
		}
	}

	/// <summary>
	/// Parks the ball at (-100, 0, -100) with the shield on and undestroyed set, and sets
	/// playerDead, which stops playerMove until locateCursor. Timer.timerOn is then started on this
	/// object.
	/// </summary>
	public void disactivateCursor() {
		GameObject exp = GameObject.Find("Explosion");
		exp.transform.position = myTransform.position;
		exp.GetComponent<EllipsoidParticleEmitter>().emit = true;
		if (!canvas.GetComponent<Sounds> ().isMute()) {
			AudioSource.PlayClipAtPoint (dead, new Vector3 (20,30,0));
		}
		key["Right"] = false;
		key["Left"] = false;
		key["Down"] = false;
		key["Up"] = false;
		undestroyed = true;
		changeGrounded (true);
		gameObject.layer = 17;
		playerDead = true;
		myTransform.Find("Shield").gameObject.SetActive (true);
		myTransform.position = new Vector3 (-100, 0, -100);
		GetComponent<Timer>().timerOn(0.5f, 2f, gameObject);

		lifes--;	
		if (!PlayerPrefs.HasKey("S lost lifes")) {
			PlayerPrefs.SetString("S lost lifes", Encryption.Encode("1", Encryption.key));
		} else {
			// The stored counter is decoded, incremented and re-encoded, so a stored 1 becomes 2.
			PlayerPrefs.SetString("S lost lifes", Encryption.Encode((int.Parse(Encryption.Decode(PlayerPrefs.GetString("S lost lifes"), Encryption.key)) + 1).ToString(), Encryption.key));
		}
		if (ts != null) {
			ts.incLostLifes ();
		}
		// The first time lives reach zero offers a last chance. lastChanceUsed then makes the next
		// time call gameOver.
		if (lifes == 0) {
			GameObject text = GameObject.FindWithTag("Text");
			if (lastChanceUsed) {
				text.GetComponent<Display> ().gameOver ();
			} else {
				text.GetComponent<Display> ().giveOneLastChance ();
			}
			lastChanceUsed = true;
		}
	}

	public void locateCursor() {
		myTransform.position = new Vector3 (20, 0.28f, 2);
		playerDead = false;
	}

	/// <summary>
	/// playerDead stays true for 0.1 s, so playerMove cannot overwrite the zeroed velocity before
	/// the ball settles at the spawn point.
	/// </summary>
	public IEnumerator locateCursorOnEndlessMode() {
		playerDead = true;
		myTransform.position = new Vector3 (20, 0.28f, 2);
		key["Right"] = false;
		key["Left"] = false;
		key["Down"] = false;
		key["Up"] = false;
		rb.velocity = new Vector3 (0, 0, 0);
		changeGrounded (true);
		yield return new WaitForSeconds(0.1f);
		playerDead = false;
	}
		
	/// <summary>
	/// Moving horizontally restores z to prevZ, moving vertically restores x to prevX, and standing
	/// still restores both.
	/// </summary>
	public void clashWithBonus() {
		if (key["Right"] || key["Left"]) {
			myTransform.position = new Vector3 (myTransform.position.x, myTransform.position.y, prevZ);
		}
		if (key["Up"] || key["Down"]) {
			myTransform.position = new Vector3 (prevX, myTransform.position.y, myTransform.position.z);
		}
		if (!key["Right"] && !key["Left"] && !key["Up"] && !key["Down"]) {
			myTransform.position = new Vector3 (prevX, myTransform.position.y, prevZ);
		}
	}

	void OnCollisionEnter(Collision collision) {
		GameObject otherGameObject = collision.gameObject;
		// A contact with layer 15 costs a life unless the shield is up.
		if (otherGameObject.layer == 15) {
			if (!isUndestroyed ()) {
				GameObject[] obj;
				obj = GameObject.FindGameObjectsWithTag ("Mark");
				for (int i = 0; i < obj.Length; i++) {
					obj [i].GetComponent<FieldPiece> ().destroyMark ();
				}
				disactivateCursor ();
			}
		}
	}

	public int getLifes() {
		return lifes;
	}

	public void plusLife(int value) {
		lifes += value;
	}

	public bool isUndestroyed() {
		return undestroyed;
	}

	public void changeUndestroyed() {
		undestroyed = false;
		myTransform.Find("Shield").gameObject.SetActive (false);
	}

	/// <summary>
	/// The factor compounds: speed 5 multiplied by 0.5 twice gives 1.25, until normalizeSpeed
	/// restores initialSpeed.
	/// </summary>
	public void setSpeed(float koef) {
		speed *= koef;
	}

	public void normalizeSpeed() {
		speed = initialSpeed;
	}

	public void setTypeControl(string type) {
		if (type == "Joystick") {
			typeControl["Joystick"] = true;
			typeControl["Swipe"] = false;
		}
		if (type == "Swipe") {
			typeControl["Joystick"] = false;
			typeControl["Swipe"] = true;
		}
	}

	public string getTypeControl() {
		if (typeControl["Joystick"]) {
			return "Joystick";
		} else if (typeControl["Swipe"]) {
			return "Swipe";
		} else return "";
	}

	public bool checkDirection(string dir) {
		return key[dir];
	}

	public void setDirection(string dir) {
		key["Right"] = false;
		key["Left"] = false;
		key["Down"] = false;
		key["Up"] = false;
		// A name other than the four directions adds a new entry and leaves all four directions
		// false.
		key[dir] = true; 
	}

	/// <summary>
	/// Reading consumes the flag, so each tap is reported once.
	/// </summary>
	public bool checkTap() {
		if (tap) {
			tap = false;
			return true;
		}
		else return false;
	}

	public void setTapToZero() {
		tap = false;
	} 
}
