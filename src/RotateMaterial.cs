/*
 * Rolls this child object under its parent Enemy, growing an angle by the diagonal speed over the
 * parent's circumference and applying it around the diagonal axis chosen by the enemy's direction
 * 1 to 4.
 */
using UnityEngine;

public class RotateMaterial : MonoBehaviour {

	public Canvas pause;

	PauseMenu game;
	Enemy enemy;

	float angle, speed, length;
	Quaternion rotate;
	
	// Use this for initialization
	void Start () {
		game = pause.GetComponent<PauseMenu> ();
		enemy = transform.parent.GetComponent<Enemy> ();
		length = transform.parent.transform.localScale.x * 3.14f;
	}
	
	void FixedUpdate () {
		if (!game.isPaused()) {
			Quaternion rotate = Quaternion.AngleAxis (angle, new Vector3 (0f, 0f, 0f));
			int dir = (int)enemy.getDir ();
			speed = enemy.getSpeed ();
			// With speed 2, scale 1 and a 0.02 s step, the angle grows by 2.83/3.14*360*0.02,
			// about 6.5 degrees per step.
			angle += Mathf.Sqrt(2 * speed * speed) / length * 360 * Time.deltaTime;
			if (dir == 4) {
				rotate = Quaternion.AngleAxis (angle, new Vector3 (1f, 0f, -1f));
			}
			if (dir == 3) {
				rotate = Quaternion.AngleAxis (angle, new Vector3 (-1f, 0f, -1f));
			}	
			if (dir == 1) {
				rotate = Quaternion.AngleAxis (angle, new Vector3 (1f, 0f, 1f));
			}	
			if (dir == 2) {
				rotate = Quaternion.AngleAxis (angle, new Vector3 (-1f, 0f, 1f));
			}
			transform.rotation = rotate;
		}
	}
}
