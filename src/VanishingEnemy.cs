/*
 * A sea enemy that fades out and back in on each collision and otherwise bounces. OnCollisionEnter
 * first plays the vanishing or appearing animation according to visible. It then reflects the
 * movement off the player or any solid object, clears marks when the hit counts, and plays a sound
 * chosen by what was hit.
 */
using UnityEngine;

public class VanishingEnemy : SeaEnemy {

	public Animator anim;
	public MeshRenderer mr;

	/// <summary>
	/// Chooses the next animation; it changes only through setVisible, where 0 means hidden and any
	/// other value means visible.
	/// </summary>
	private bool visible = true;

    protected void OnCollisionEnter(Collision collision) {
        ballVanishingAnim();

        GameObject otherGameObject = collision.gameObject;

        if (otherGameObject.tag == "Player") {

            if (!otherGameObject.GetComponent<PlayerController>().isUndestroyed()) {
                marks = GameObject.FindGameObjectsWithTag("Mark");
                for (int i = 0; i < marks.Length; i ++) {
                    marks[i].GetComponent<FieldPiece>().destroyMark();
                }
                player.disactivateCursor();
            }
            ContactPoint contact = collision.contacts[0];

            moveVect = Vector3.Reflect(moveVect, contact.normal);
            moveVect = vectorAlignment(moveVect);						
        } 


        // The player is excluded because that hit already reflected the movement above; reflecting
        // twice off the same normal would restore the original direction.
        if (otherGameObject.tag != "Bonus" && otherGameObject.tag != "Player" && otherGameObject.layer != 14) {

            ContactPoint contact = collision.contacts[0];

            moveVect = Vector3.Reflect(moveVect, contact.normal);
            moveVect = vectorAlignment(moveVect);
        }

        if (otherGameObject.layer == 14) {
            marks = GameObject.FindGameObjectsWithTag("Mark");
            for (int i = 0; i < marks.Length; i ++) {
                marks[i].GetComponent<FieldPiece>().destroyMark();
            }
            player.disactivateCursor();
        }

        if (!canvas.GetComponent<Sounds>().isMute()) {
            // Hits on the three enemy kinds, matched by object name, use ball_hit; all other hits
            // use hit.
            if (otherGameObject.name == "Sea enemy" || otherGameObject.name == "Land enemy" || otherGameObject.name == "Vanishing enemy") {
                AudioSource.PlayClipAtPoint(ball_hit, new Vector3(20, 30, -2));
            } else {
                AudioSource.PlayClipAtPoint(hit, new Vector3(20, 30, -4));
            }
        }
    }

    private void ballVanishingAnim() {
        if (visible) {
            anim.Play("vanishing", -1, 0);
        } else {
            anim.Play("appearing", -1, 0);
        }
    }

    private void setVisible(int flag) {
        if (flag == 0) {
            visible = false;
        } else {
            visible = true;
        }
    }
}
