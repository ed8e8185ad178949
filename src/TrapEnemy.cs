/*
 * A sea enemy that lays a trail of spikes as it moves and clears its own spikes whenever it hits
 * something solid. FixedUpdate measures distance travelled over the ground and spawns a spike
 * every 1.5 units. OnCollisionEnter bounces the enemy, clears the player's marks when the hit
 * counts against the player, and calls destroyAllSpikes, which finds spikes by the enemyNum in
 * their names.
 */
using UnityEngine;

public class TrapEnemy : SeaEnemy {

	private Vector2 oldCoords;
	private Vector2 newCoords;
    /// <summary>
    /// Starts at 0.5, so the first spike appears after 1.0 unit of travel rather than the full 1.5.
    /// </summary>
    private float distance = 0.5f;
	private bool start = true;

	public GameObject originalSpike;
	public AudioClip spikeCreate;
	
	/// <summary>
	/// Tags the names of this enemy's spikes; two trap enemies sharing a number would clear each
	/// other's spikes.
	/// </summary>
	public int enemyNum = 1;

    void FixedUpdate() {
        rb.velocity = moveVect;
		if (start) {
			
			oldCoords = new Vector2(transform.position.x, transform.position.z);
			newCoords = oldCoords;
			start = false;
			
		} else {
			
			// Only x and z count, so vertical motion adds no distance.
			newCoords = new Vector2(transform.position.x, transform.position.z);
			distance += Vector2.Distance(oldCoords, newCoords);
			oldCoords = newCoords;

		}

        if (distance >= 1.5f) {

            GameObject spike = Instantiate(originalSpike, new Vector3(transform.position.x, -0.4f, transform.position.z), Quaternion.Euler(90, 0, 180));
			spike.name = "New spike №" + enemyNum;
			if (!canvas.GetComponent<Sounds>().isMute()) {
				AudioSource.PlayClipAtPoint(spikeCreate, new Vector3(20, 30, -3));
			}

            distance = 0;
        }
    }

	protected void OnCollisionEnter(Collision collision) {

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
		
			
		// Any hit other than a bonus or layer 14 makes the enemy bounce (off the player, once,
		// above) and removes all spikes it has laid.
		if (otherGameObject.tag != "Bonus" && otherGameObject.layer != 14) {
			
			ContactPoint contact = collision.contacts[0];

			if (otherGameObject.tag != "Player") {
				moveVect = Vector3.Reflect(moveVect, contact.normal);
				moveVect = vectorAlignment(moveVect);
			}
				
			destroyAllSpikes();

		}

		if (otherGameObject.layer == 14) {
			marks = GameObject.FindGameObjectsWithTag("Mark");
			for (int i = 0; i < marks.Length; i ++) {
				marks[i].GetComponent<FieldPiece>().destroyMark();
			}
			player.disactivateCursor();
		}

		if (!canvas.GetComponent<Sounds>().isMute()) {
			AudioSource.PlayClipAtPoint(hit, new Vector3(20, 30, 0));
		}

	}

	private void destroyAllSpikes() {
		
		GameObject[] spikes = GameObject.FindGameObjectsWithTag("Spike");
        foreach (GameObject spike in spikes) {
            if (spike.gameObject.name == "New spike №" + enemyNum) {
				spike.gameObject.tag = "Untagged";
                spike.GetComponent<Animator>().Play("spike_destroy", -1, 0);
                Destroy(spike.gameObject, 0.35f);
            }
        }

        // Reset to 1 rather than 0, so the next spike after a collision comes 0.5 units later.
        distance = 1;
    }
}
