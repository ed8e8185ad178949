/*
 * Handles a pickup's collisions. When the player touches it, it raises persisted pickup counters,
 * plays a burst and sound through bonusDestroy, and applies one effect chosen by the object's
 * clone name: extra lives, an enemy slowdown or a player speed-up. Touching an enemy removes it
 * with no reward, and its first landing on an untagged surface turns on its Animator. Upgrade
 * levels read from PlayerPrefs scale each effect. The slowdown and speed-up hand this object to a
 * Timer found by name in the scene.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {
    bool onGround = false;
    GameObject explos;
	public Canvas canvas;
    public AudioClip bonus_destroy;
	public GameObject slow;
	public GameObject accel;
    public TaskSystem ts;

    private GameObject bonusMark;
	
	void Start () {
        explos = GameObject.Find("Explosion (bonus)");
        bonusMark = transform.Find("Bonus mark").gameObject;
	}
	
	void Update () {
        // Keeps the child mark directly below the bonus at height 0 each frame, whatever the
        // bonus's own height.
        bonusMark.transform.position = new Vector3(transform.position.x, 0f,transform.position.z);
	}

	void OnCollisionEnter(Collision collision) {
		GameObject otherGameObject = collision.gameObject;
		
        if (otherGameObject.tag == "Player") {
            // The lifetime pickup count is stored as an encoded string: the first pickup writes an
            // encoded "1", and later ones decode it, add one and encode it again.
            if (!PlayerPrefs.HasKey("S bonuses pick up")) {
                PlayerPrefs.SetString("S bonuses pick up", Encryption.Encode("1", Encryption.key));
            } else {
                PlayerPrefs.SetString("S bonuses pick up", Encryption.Encode((int.Parse(Encryption.Decode(PlayerPrefs.GetString("S bonuses pick up"), Encryption.key)) + 1)+"", Encryption.key));
            }

            bonusDestroy();

            // With a TaskSystem assigned, the count goes there; otherwise the session count and
            // its best are kept in PlayerPrefs, and the best is raised only when the current count
            // passes it.
            if (ts != null)
            {
                ts.incBonuses();
            }
            else
            {
                int cc = PlayerPrefs.GetInt("SE curr bonuses") + 1;
                PlayerPrefs.SetInt("SE curr bonuses", cc);
                if (PlayerPrefs.GetInt("SE max bonuses") < cc)
                {
                    PlayerPrefs.SetInt("SE max bonuses", cc);
                }
            }
            
            // The object is moved rather than destroyed here because the slowing and acceleration
            // branches below pass it to a Timer and do not destroy it; only the life branch
            // destroys it.
            transform.position = new Vector3(100f, 0f, -100f);

            otherGameObject.GetComponent<PlayerController>().clashWithBonus();

            // Life bonus
            if (this.gameObject.name == "Life(Clone)") {
				int rate;
				
				if (PlayerPrefs.HasKey("Life rate")) {
					rate = PlayerPrefs.GetInt("Life rate");
				} else {
					rate = 1;
				}
				
				// Chances are percentages. For example, rate 4 gives 3 lives 10% of the time,
				// otherwise 2 lives with 45% of the rest (40.5% overall), else 1 life (49.5%).
				// Rate 1, or any rate outside 2–5, always gives 1 life.
				int twoChance = 0;
				int threeChance = 0;
				
				switch (rate) {
				case 2:
					twoChance = 15;
					break;
				case 3:
					twoChance = 30;
					break;
				case 4:
					twoChance = 45;
					threeChance = 10;
					break;
				case 5:
					twoChance = 60;
					threeChance = 20;
					
					break;
				}

				if (threeChance > 0) {
					// Random.Range with ints excludes the upper bound, so chance runs 0–99 and
					// "chance < threeChance" hits exactly threeChance values out of 100.
					int chance = Random.Range(0, 100);
					if (chance < threeChance) {
						otherGameObject.GetComponent<PlayerController>().plusLife(3);
						Destroy(this.gameObject);
						return;
					}
				}

				if (twoChance > 0) {
					int chance2 = Random.Range(0, 100);

					if (chance2 < twoChance) {
						otherGameObject.GetComponent<PlayerController>().plusLife(2);
						Destroy(this.gameObject);
						return;
					}
				}
				
				otherGameObject.GetComponent<PlayerController>().plusLife(1);

                Destroy(this.gameObject);
            }

            // Slowing enemies bonus 
            if (this.gameObject.name == "Slowing enemies(Clone)") {
				float speedRate;

				if (PlayerPrefs.HasKey("Slow rate")) {
					// Rate 1 gives 1.5, the same as the missing-key default, and each further
					// level adds 0.25, so rate 5 gives 2.5.
					speedRate = 1.25f + PlayerPrefs.GetInt("Slow rate") * 0.25f;
				} else {
					speedRate = 1.5f;
				}

				int duration;

				if (PlayerPrefs.HasKey("Duration")) {
					// Duration level 1 gives 10, matching the default, and each further level adds
					// 5 more.
					duration = 5 + PlayerPrefs.GetInt("Duration") * 5;
				} else {
					duration = 10;
				}

				GameObject slowingTimer = GameObject.Find("Timer (slowing)");

				// Enemies are slowed and the indicator shown only when no slowdown is running; a
				// second pickup during one just calls timerOn again with -1 as its second
				// argument, so enemies are not slowed again.
				if (!slowingTimer.GetComponent<Timer>().isActive()) {
					GameObject[] seaEnemies = GameObject.FindGameObjectsWithTag("Sea_enemy");
					GameObject[] landEnemies = GameObject.FindGameObjectsWithTag("Land_enemy");

					for (int i = 0; i < seaEnemies.Length; i++) {
						seaEnemies[i].GetComponent<Enemy>().slowSpeed(speedRate);
						seaEnemies[i].GetComponentInChildren<EllipsoidParticleEmitter>().emit = true;
					}

					for (int i = 0; i < landEnemies.Length; i++) {
						landEnemies[i].GetComponent<Enemy>().slowSpeed(speedRate);
						landEnemies[i].GetComponentInChildren<EllipsoidParticleEmitter>().emit = true;
					}

					slowingTimer.GetComponent<Timer>().timerOn(duration, 0.0f, this.gameObject);

					slow.SetActive(true);
				} else {
					slowingTimer.GetComponent<Timer>().timerOn(duration, -1f, this.gameObject);
				}
            }

            // Player acceleration bonus 
            if (this.gameObject.name == "Player acceleration(Clone)") {
				float accelSpeedRate;

				if (PlayerPrefs.HasKey("Accel rate")) {
					// Rate 1 gives 1.3, the same as the default; each level adds 0.1, up to 1.7 at
					// rate 5.
					accelSpeedRate = 1.2f + PlayerPrefs.GetInt("Accel rate") * 0.1f;
				} else {
					accelSpeedRate = 1.3f;
				}

				int accelDuration;

				if (PlayerPrefs.HasKey("Duration")) {
					accelDuration = 5 + PlayerPrefs.GetInt("Duration") * 5;
				} else {
					accelDuration = 10;
				}

				GameObject accelTimer = GameObject.Find("Timer (acceleration)");

				// This follows the slowdown pattern: speed and particle trail are set only when
				// the acceleration timer is idle, otherwise the running timer is called again with
				// -1.
				if (!accelTimer.GetComponent<Timer>().isActive()) {
					otherGameObject.GetComponent<PlayerController>().setSpeed(accelSpeedRate);
					otherGameObject.GetComponent<EllipsoidParticleEmitter>().emit = true;

					accelTimer.GetComponent<Timer>().timerOn(accelDuration, 0.0f, this.gameObject);

					accel.SetActive(true);
				} else {
					accelTimer.GetComponent<Timer>().timerOn(accelDuration, -1f, this.gameObject);
				}
            }
        }

        // Touching a sea or land enemy removes the bonus with the same burst and sound but gives
        // no reward.
        if (otherGameObject.tag == "Sea_enemy" || otherGameObject.tag == "Land_enemy") {
            bonusDestroy();
            Destroy(this.gameObject);
        }

        // onGround makes the Animator switch happen on the first untagged contact only.
        if (!onGround && otherGameObject.tag == "Untagged") {
            onGround = true;
            GetComponent<Animator>().enabled = true;
        }
	}

    public void bonusDestroy() {
        // Clones the scene's "Explosion (bonus)" object, found once in Start, at this position,
        // and removes the clone after 1.5 seconds.
        GameObject expl = Instantiate(explos);
        expl.transform.position = transform.position;

        expl.GetComponent<EllipsoidParticleEmitter>().emit = true;

        if (!canvas.GetComponent<Sounds>().isMute()) {
            // The sound plays at a fixed point, not at the bonus, and only when the canvas's
            // Sounds reports unmuted.
            AudioSource.PlayClipAtPoint(bonus_destroy, new Vector3(20, 30, 0));
        }

        Destroy(expl, 1.5f);
    }
}
