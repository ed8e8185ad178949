using UnityEngine;

/// <summary>
/// Sea enemy that plays a vanishing or appearing animation on every collision it makes.
/// </summary>
public class VanishingEnemy : SeaEnemy {

	public Animator anim;
	public MeshRenderer mr;

	/// <summary>
	/// Changed only through setVisible. While it stays true, every collision plays vanishing again.
	/// </summary>
	private bool visible = true;

    protected void OnCollisionEnter(Collision collision) {
        // Runs before the collision is examined, so bonuses and layer 14 also trigger the
        // animation.
        ballVanishingAnim();

        GameObject collider = collision.gameObject;

        if (collider.tag == "Player") {

            if (!collider.GetComponent<PlayerController>().isUndestroyed()) {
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


        // Unlike the trap enemy, a bounce here does not remove anything from the field.
        if (collider.tag != "Bonus" && collider.tag != "Player" && collider.layer != 14) {

            ContactPoint contact = collision.contacts[0];

            moveVect = Vector3.Reflect(moveVect, contact.normal);
            moveVect = vectorAlignment(moveVect);
        }

        if (collider.layer == 14) {
            marks = GameObject.FindGameObjectsWithTag("Mark");
            for (int i = 0; i < marks.Length; i ++) {
                marks[i].GetComponent<FieldPiece>().destroyMark();
            }
            player.disactivateCursor();
        }

        if (!canvas.GetComponent<Sounds>().isMute()) {
            // Hits against the other enemy types, matched by object name, use ball_hit. All other
            // hits use hit.
            if (collider.name == "Sea enemy" || collider.name == "Land enemy" || collider.name == "Vanishing enemy") {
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

    /// <summary>
    /// A flag of 0 hides the enemy; any other value shows it.
    /// </summary>
    private void setVisible(int flag) {
        if (flag == 0) {
            visible = false;
        } else {
            visible = true;
        }
    }
}
