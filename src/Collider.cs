/*
 * Wraps one grid tile. activateCollider maps a cell value to a physics layer, and
 * disactivateCollider resets the layer and destroys the land of the FieldPiece looked up at the
 * tile's position in Start.
 */
using UnityEngine;

public class Collider : MonoBehaviour {

    public FieldManager fm;

    private FieldPiece piece;
    
	void Start() {
        if (name != "Original collider") {
            piece = fm.getPiece(transform.position.x, transform.position.z);
        }
	}

    public void activateCollider(int value) {
        // Values other than 0, 1 and 3 leave the layer unchanged.
        if (value == 3) {
            gameObject.layer = 11;
        }

        if (value == 1) {
            gameObject.layer = 14;
        }

        if (value == 0) {
            gameObject.layer = 12;
        }
    }

    public void disactivateCollider() {
        gameObject.layer = 12;
        piece.destroyLand();
    }
}
