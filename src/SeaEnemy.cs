/*
 * Moves an Enemy at a constant velocity, reflecting it off obstacles and off the player. The
 * player loses a life on contact unless shielded, and always loses one when the enemy touches
 * layer 14. clashWithMark ends the life when any Mark lies within dangerDist of the enemy.
 */
using UnityEngine;

public class SeaEnemy : Enemy {

	public float dangerDist;

	// Update is called once per frame
	void Update () {
		// Velocity is reset every frame, so between collisions the enemy moves at moveVect
		// whatever physics did in the last step.
		rb.velocity = moveVect;
	}

	protected void OnCollisionEnter(Collision collision) {
		GameObject otherGameObject = collision.gameObject;
		if (otherGameObject.tag == "Player") {
			if (!otherGameObject.GetComponent<PlayerController> ().isUndestroyed ()) {
				marks = GameObject.FindGameObjectsWithTag ("Mark");
				for (int i = 0; i < marks.Length; i++) {
					marks [i].GetComponent<FieldPiece> ().destroyMark ();
				}
				player.disactivateCursor ();
			}
			ContactPoint point = collision.contacts [0];
			// moveVect is reflected about the first contact normal and passed through
			// vectorAlignment.
			moveVect = vectorAlignment (Vector3.Reflect (moveVect, point.normal));
		}
		// Bonuses and layer 14 do not deflect the enemy; the player did above.
		if (otherGameObject.tag != "Bonus" && otherGameObject.tag != "Player" && otherGameObject.layer != 14) {
			ContactPoint point = collision.contacts [0];
			moveVect = vectorAlignment (Vector3.Reflect (moveVect, point.normal));
		}
		// Layer 14 contact costs a life without checking the player's shield.
		if (otherGameObject.layer == 14) {
			marks = GameObject.FindGameObjectsWithTag ("Mark");
			for (int i = 0; i < marks.Length; i++) {
				marks [i].GetComponent<FieldPiece> ().destroyMark ();
			}
			player.disactivateCursor ();
		}
			
		if (!canvas.GetComponent<Sounds> ().isMute ()) {
			if (otherGameObject.name == "Sea enemy" || otherGameObject.name == "Land enemy" || otherGameObject.name == "Vanishing enemy") {
				AudioSource.PlayClipAtPoint (ball_hit, new Vector3 (20, 30, -2));
			} else {
				AudioSource.PlayClipAtPoint (hit, new Vector3 (20, 30, -4));
			}
		}
	}

	/// <summary>
	/// Example: with dangerDist 1, an enemy at (10, 5) and a mark at (10.9, 4.2) lie inside the
	/// square, since the bounds are strict. Once any mark is near, every mark is destroyed.
	/// </summary>
	void clashWithMark() {
		float x, z;
		bool markNear = false;
		x = transform.position.x;
		z = transform.position.z;
		marks = GameObject.FindGameObjectsWithTag("Mark");
		for (int i = 0; i < marks.Length; i++) {
			if (marks [i].transform.position.x > x - dangerDist) {
				if (marks [i].transform.position.z > z - dangerDist) {
					if (marks [i].transform.position.x < x + dangerDist) {
						if (marks [i].transform.position.z < z + dangerDist) {
							markNear = true;
						}
					}
				}
			}
		}
		if (markNear) {
			for (int i = 0; i < marks.Length; i++) {
				marks [i].GetComponent<FieldPiece> ().destroyMark ();
			}
			player.disactivateCursor ();
		}
	}
}
