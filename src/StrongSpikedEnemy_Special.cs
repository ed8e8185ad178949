using UnityEngine;

/// <summary>
/// Same bounce rules as StrongSpikedEnemy, but the collider and layer 14 handling run in
/// OnTriggerEnter, so they fire for trigger colliders and not for solid contacts.
/// </summary>
public class StrongSpikedEnemy_Special : SeaEnemy
{
    public FieldManager fm;
    public AudioClip spikedBallHit;
    private void OnCollisionEnter(Collision collision)
    {
        GameObject gameObject = collision.gameObject;
        if (gameObject.tag == "Player")
        {
            // Marks are erased only when the player is not in its undestroyed state.
            if (!gameObject.GetComponent<PlayerController>().isUndestroyed())
            {
                marks = GameObject.FindGameObjectsWithTag("Mark");
                for (int i = 0; i < marks.Length; i++)
                {
                    marks[i].GetComponent<FieldPiece>().destroyMark();
                }
                player.disactivateCursor();
            }
        }

        // Bounces only off layer 11 objects named "Collider" and other strong spiked enemies.
        if ((gameObject.layer == 11 && gameObject.name == "Collider") || gameObject.name == "Strong spiked sea enemy")
        {
            ContactPoint contactPoint = collision.contacts[0];
            moveVect = vectorAlignment(Vector3.Reflect(moveVect, contactPoint.normal));
        }

        if (!canvas.GetComponent<Sounds>().isMute())
        {
            if (gameObject.name == "Spiked sea enemy" || gameObject.name == "Strong spiked sea enemy")
            {
                AudioSource.PlayClipAtPoint(spikedBallHit, new Vector3(20, 30, -2));
            }
            if (gameObject.name == "Sea enemy" || gameObject.name == "Land enemy" || gameObject.name == "Vanishing enemy")
            {
                AudioSource.PlayClipAtPoint(ball_hit, new Vector3(20, 30, -1));
            }
            if (gameObject.tag == "Land")
            {
                AudioSource.PlayClipAtPoint(hit, new Vector3(20, 30, -4));
            }
        }
    }

    /// <summary>
    /// Triggers have no contact point, so nothing here changes direction.
    /// </summary>
    private void OnTriggerEnter(UnityEngine.Collider other)
    {
        GameObject gameObject = other.gameObject;
        // A tagged layer 11 trigger has its collider turned off and progress rechecked.
        if (gameObject.layer == 11 && gameObject.tag != "Untagged")
        {
            gameObject.GetComponent<Collider>().disactivateCollider();

            fm.checkProgress(true);
        }

        // Entering a layer 14 trigger erases every mark and turns off the cursor.
        if (gameObject.layer == 14)
        {
            marks = GameObject.FindGameObjectsWithTag("Mark");
            for (int i = 0; i < marks.Length; i++)
            {
                marks[i].GetComponent<FieldPiece>().destroyMark();
            }
            player.disactivateCursor();
        }
    }
}
