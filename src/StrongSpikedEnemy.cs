/*
 * Handles collisions for a strong spiked sea enemy, which clears marks and the player's cursor
 * like the spiked one but bounces far less. moveVect is reflected only off layer-11 objects named
 * Collider and off other strong spiked enemies, so the player and any other object leave its
 * direction unchanged. Tagged layer-11 contacts still deactivate that collider and trigger a
 * FieldManager progress check, and hit sounds follow the same name and tag rules while effects are
 * on.
 */
using UnityEngine;

public class StrongSpikedEnemy : SeaEnemy
{
    public FieldManager fm;
    public AudioClip spikedBallHit;
    private void OnCollisionEnter(Collision collision)
    {
        GameObject otherGameObject = collision.gameObject;
        if (otherGameObject.tag == "Player")
        {
            // Unlike SpikedEnemy there is no bounce here, so a touch from the player never alters
            // its path.
            if (!otherGameObject.GetComponent<PlayerController>().isUndestroyed())
            {
                marks = GameObject.FindGameObjectsWithTag("Mark");
                for (int i = 0; i < marks.Length; i++)
                {
                    marks[i].GetComponent<FieldPiece>().destroyMark();
                }
                player.disactivateCursor();
            }
        }

        if (otherGameObject.layer == 11 && otherGameObject.tag != "Untagged")
        {
            otherGameObject.GetComponent<Collider>().disactivateCollider();

            fm.checkProgress(true);
        }

        // Matching is by exact name, so a layer-11 object with another name is passed through even
        // though the block above may still deactivate it.
        if ((otherGameObject.layer == 11 && otherGameObject.name == "Collider") || otherGameObject.name == "Strong spiked sea enemy")
        {
            ContactPoint contactPoint = collision.contacts[0];
            moveVect = vectorAlignment(Vector3.Reflect(moveVect, contactPoint.normal));
        }
        // Layer-14 contact clears marks whatever the player's state.
        if (otherGameObject.layer == 14)
        {
            marks = GameObject.FindGameObjectsWithTag("Mark");
            for (int i = 0; i < marks.Length; i++)
            {
                marks[i].GetComponent<FieldPiece>().destroyMark();
            }
            player.disactivateCursor();
        }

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
