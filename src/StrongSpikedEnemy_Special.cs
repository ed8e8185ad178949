/*
 * A strong spiked variant that splits its reactions between two physics callbacks.
 * OnCollisionEnter handles the player, bouncing and hit sounds as StrongSpikedEnemy does, while
 * the layer-11 progress check and layer-14 mark clearing run in OnTriggerEnter, so they fire on
 * trigger overlaps rather than solid contacts. An object can therefore be passed through and still
 * be deactivated and counted.
 */
using UnityEngine;

public class StrongSpikedEnemy_Special : SeaEnemy
{
    public FieldManager fm;
    public AudioClip spikedBallHit;
    private void OnCollisionEnter(Collision collision)
    {
        GameObject otherGameObject = collision.gameObject;
        if (otherGameObject.tag == "Player")
        {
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

        if ((otherGameObject.layer == 11 && otherGameObject.name == "Collider") || otherGameObject.name == "Strong spiked sea enemy")
        {
            ContactPoint contactPoint = collision.contacts[0];
            moveVect = vectorAlignment(Vector3.Reflect(moveVect, contactPoint.normal));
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

    /// <summary>
    /// The parameter is written as UnityEngine.Collider because the bare name Collider resolves to
    /// the project component used just below.
    /// </summary>
    private void OnTriggerEnter(UnityEngine.Collider other)
    {
        GameObject otherGameObject = other.gameObject;
        if (otherGameObject.layer == 11 && otherGameObject.tag != "Untagged")
        {
            // Each tagged layer-11 overlap calls checkProgress(true) after deactivating that
            // object's collider component.
            otherGameObject.GetComponent<Collider>().disactivateCollider();

            fm.checkProgress(true);
        }

        // Entering a layer-14 trigger removes all Mark-tagged pieces and deactivates the cursor,
        // with no check of the player's state.
        if (otherGameObject.layer == 14)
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
