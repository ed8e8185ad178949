/*
 * Holds one tile's state, kept in its tag (Field for sea, Mark, Land) and its name. It switches
 * between states using animator clips, colliders from CollidersManager, sounds and score changes.
 * FieldManager reads the state through get_num and getState and writes it through changeField and
 * the start-up helpers. checkPiece turns sea into a mark or reports landing on land to
 * PlayerController.
 */
using UnityEngine;

public class FieldPiece : MonoBehaviour
{
    public Canvas canvas;
    public AudioClip rotate_mark;
    public AudioClip pieceHit;
    public GameObject cursor;
    public Material mark;
    public Material land;
    public Material sea;
    public PlayerController player;
    public CollidersManager cm;
    ScoreManager score;
    Collider collider;
    Animator anim;
    Sounds sfx;
    GameObject[] sea_enemies;
    float x;
    float z;
    bool endlessMode;

    void Start()
    {
        x = transform.position.x;
        z = transform.position.z;
        sfx = canvas.GetComponent<Sounds>();
        anim = gameObject.GetComponent<Animator>();
        
        Display display = GameObject.Find("Text and sprites").GetComponent<Display>();
        endlessMode = display.getMode();

        if (endlessMode)
        {
            score = GameObject.Find("Field Controller").GetComponent<ScoreManager>();
        }

        // The tile named Field is the template and gets no collider.
        if (name != "Field")
        {
            collider = cm.getCollider(x, z);
        }
    }

    /// <summary>
    /// Sea becomes a mark: it plays a sound, activates collider mode 1, animates, sets the player
    /// ungrounded and increments an encoded persistent counter. On land, isGrounded is read before
    /// grounded is set, so changeCheck(true) fires only on the change from not grounded to
    /// grounded.
    /// </summary>
    public void checkPiece()
    {
        if (tag != "Land" && tag != "Mark")
        {
            if (!sfx.isMute())
            {
                AudioSource.PlayClipAtPoint(rotate_mark, new Vector3(20, 30, 0));
            }
            tag = "Mark";
            collider.activateCollider(1);
            anim.enabled = true;
            anim.Play("seaToMark", -1, 0f);
            player.changeGrounded(false);
            if (!PlayerPrefs.HasKey("S distance"))
            {
                PlayerPrefs.SetString("S distance", Encryption.Encode("1", Encryption.key));
            }
            else
            {
                PlayerPrefs.SetString("S distance", Encryption.Encode((int.Parse(Encryption.Decode(PlayerPrefs.GetString("S distance"), Encryption.key)) + 1).ToString(), Encryption.key));
            }
        }
        if (tag == "Land")
        {
            if (!player.isGrounded())
            {
                player.changeCheck(true);
            }
            player.changeGrounded(true);
        }
    }

    public void setOldMark()
    {
        if (tag == "Mark" && name != "Old mark")
        {
            // Renames the mark once the cursor leaves the tile's unit square, which is half-open
            // on the positive side; a mark is renamed at most once.
            if (!(cursor.transform.position.x >= x - 0.5 && cursor.transform.position.z >= z- 0.5 && cursor.transform.position.x < x + 0.5 && cursor.transform.position.z < z + 0.5))
            {
                name = "Old mark";
            }
        }
    }

    /// <summary>
    /// Marks count as 3 like land, so in FieldManager's matrix a line of marks bounds a region just
    /// as land does.
    /// </summary>
    public int get_num()
    {
        if (gameObject.tag == "Mark")
        {
            return 3;
        }
        if (gameObject.tag == "Land")
        {
            return 3;
        }
        return 0;
    }

    /// <summary>
    /// Unlike get_num, only land counts here.
    /// </summary>
    public int getState()
    {
        if (gameObject.tag == "Land")
        {
            return 3;
        }
        return 0;
    }

    /// <summary>
    /// Values 0 and 3 turn a non-land tile into land, with the clip chosen by its current tag; -1
    /// leaves it unchanged. Returns 1 only in endless mode and only for a tile that actually
    /// changed; FieldManager adds these into the score.
    /// </summary>
    public int changeField(int value)
    {
        if (value == 0 || value == 3)
        {
            if (gameObject.tag != "Land")
            {
                anim.enabled = true;
                if (tag == "Field")
                {
                    anim.Play("seaToLand", -1, 0f);
                }
                if (tag == "Mark")
                {
                    anim.Play("markToLand", -1, 0f);
                }
                gameObject.tag = "Land";
                gameObject.name = "Land";
                if (endlessMode)
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Sets the land material directly with no animation, for level seeding.
    /// </summary>
    public void turnToLandOnStart()
    {
        gameObject.tag = "Land";
        gameObject.name = "Land";
        transform.Find("Top").GetComponent<MeshRenderer>().material = land;
    }

    public void turnToSeaOnStart()
    {
        // Tiles already named as sea clones are skipped, so they don't replay the clip.
        if (gameObject.name != "Field(Clone)")
        {
            anim.enabled = true;
            anim.Play("landToSea", -1, 0f);
            gameObject.tag = "Field";
            gameObject.name = "Field(Clone)";
        }
    }

    bool checkEnemy()
    {
        float posx, posz;
        posx = transform.position.x;
        posz = transform.position.z;
        sea_enemies = GameObject.FindGameObjectsWithTag("Sea_enemy");
        for (int i = 0; i < sea_enemies.Length; i++)
        {
            if (sea_enemies[i].transform.position.x > posx - 1)
            {
                if (sea_enemies[i].transform.position.z > posz - 1)
                {
                    if (sea_enemies[i].transform.position.x < posx + 1)
                    {
                        if (sea_enemies[i].transform.position.z < posz + 1)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public void destroyMark()
    {
        anim.enabled = true;
        anim.Play("markToSea", -1, 0f);
        // Collider mode 0 here, against mode 1 in checkPiece.
        collider.activateCollider(0);
        gameObject.tag = "Field";
        gameObject.name = "Field(Clone)";
    }

    public void destroyLand()
    {
        anim.enabled = true;
        if (!sfx.isMute())
        {
            AudioSource.PlayClipAtPoint(pieceHit, new Vector3(20f, 30, -3));
        }
        if (endlessMode)
        {
            // Each destroyed land tile costs one point in endless mode.
            score.changeScore(-1);
        }
        anim.Play("landToSea", -1, 0f);
        gameObject.tag = "Field";
        gameObject.name = "Field(Clone)";
    }

    public void animationOnTheEnd()
    {
        anim.updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    public void animationNormalMode()
    {
        anim.updateMode = AnimatorUpdateMode.Normal;
    }

    public void animatorOff()
    {
        anim.enabled = false;
    }
}
