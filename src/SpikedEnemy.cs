/*
 * Handles a spiked sea enemy's collisions. Touching a player that is not undestroyed, or anything
 * on layer 14, removes every Mark-tagged field piece and deactivates the player's cursor, while
 * touching a tagged layer-11 object deactivates that collider and asks the FieldManager to check
 * progress. The ball bounces by reflecting moveVect about the first contact normal and realigning
 * it, off everything except bonus-tagged and layer-14 objects. Hit sounds depend on the other
 * object's name or tag and play only while effects are on.
 */
using UnityEngine;

public class SpikedEnemy : SeaEnemy
{
    public FieldManager fm;
    public AudioClip spikedBallHit;
    private void OnCollisionEnter(Collision collision)
    {
        GameObject otherGameObject = collision.gameObject;
        if (otherGameObject.tag == "Player")
        {
            // An undestroyed player still makes the ball bounce but keeps its marks and cursor.
            if(!otherGameObject.GetComponent<PlayerController>().isUndestroyed())
            {
                // marks, player, canvas, moveVect, vectorAlignment and the clips ball_hit and hit
                // come from SeaEnemy.
                marks = GameObject.FindGameObjectsWithTag("Mark");
                for (int i = 0; i < marks.Length; i++)
                {
                    marks[i].GetComponent<FieldPiece>().destroyMark();
                }
                player.disactivateCursor();
            }
            ContactPoint contactPoint = collision.contacts[0];
            // A player hit bounces here once; the block below leaves the player out.
            moveVect = vectorAlignment(Vector3.Reflect(moveVect, contactPoint.normal));
        }
        // The Untagged check leaves out untagged layer-11 objects, so they get neither
        // deactivation nor a progress check.
        if (otherGameObject.layer == 11 && otherGameObject.tag != "Untagged")
        {
            // Collider here is a project component with disactivateCollider, not
            // UnityEngine.Collider.
            otherGameObject.GetComponent<Collider>().disactivateCollider();

            fm.checkProgress(true);

        }

        if (otherGameObject.tag != "Bonus" && otherGameObject.tag != "Player" && otherGameObject.layer != 14)
        {
            ContactPoint contactPoint = collision.contacts[0];
            moveVect = vectorAlignment(Vector3.Reflect(moveVect, contactPoint.normal));
        }

        if (otherGameObject.layer == 14)
        {
            marks = GameObject.FindGameObjectsWithTag("Mark");
            for (int i = 0; i < marks.Length; i++)
            {
                marks[i].GetComponent<FieldPiece>().destroyMark();
            }
            player.disactivateCursor();
        }

        // canvas has to carry the Sounds component; clips play at fixed positions rather than at
        // the contact point.
        if (!canvas.GetComponent<Sounds>().isMute())
        {
            if (otherGameObject.name == "Spiked sea enemy" || otherGameObject.name == "Strong spiked sea enemy")
            {
                AudioSource.PlayClipAtPoint(spikedBallHit, new Vector3(20, 30, -2));
            }
            if (otherGameObject.name == "Sea enemy" || otherGameObject.name == "Land enemy" || otherGameObject.name == "Vanishing enemy")
            {
                AudioSource.PlayClipAtPoint(ball_hit, new Vector3(20, 30, -1));
            }
            if (otherGameObject.tag == "Land")
            {
                AudioSource.PlayClipAtPoint(hit, new Vector3(20, 30, -4));
            }
        }
    }
}
