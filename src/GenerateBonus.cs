/*
 * Spawns life, slowing and acceleration bonus objects over the field, either by chance as level
 * progress grows or on request at a given point. Update measures progress gained since the last
 * attempt plus any carried remainder, and once that reaches a luck-based threshold it rolls
 * against a probability that rises with the excess. resetProgress carries unspent progress over
 * when the counters restart.
 */
#pragma warning disable 0618

using UnityEngine;

public class GenerateBonus : MonoBehaviour
{
	private int x, z, bonus;
	public GameObject life, slowing, acceleration;

	private GameObject display;
	private Display level;

	int old_progress, new_progress, remainder;

	private int luck;
	private int minCapture;
	private float koef;


	void Start()
	{
		Physics.IgnoreLayerCollision(13, 12);
		Physics.IgnoreLayerCollision(13, 11);
		Physics.IgnoreLayerCollision(13, 13);
		Physics.IgnoreLayerCollision(13, 14);

		display = GameObject.Find("Text and sprites");
		level = display.GetComponent<Display>();

		if (PlayerPrefs.HasKey("Luck") == true) luck = PlayerPrefs.GetInt("Luck");
		else luck = 1;

		// Luck 1 gives minCapture 18 and koef 0.5; each extra luck point lowers the threshold by 2
		// and raises koef by 0.25.
		minCapture = 20 - luck * 2;
		koef = 0.25f + luck * 0.25f;
	}

	void Update ()
	{
		float bonusProbability = 0.0f;

		new_progress = level.getProgress();
		bonusProbability = new_progress - old_progress + remainder;

		if (bonusProbability >= minCapture) {
			if (remainder != 0) {
				remainder = 0;
			}

			// For example, a gain of 24 with minCapture 18 and koef 0.5 gives 30 + 6 * 0.5 = 33,
			// so rolls 0 to 32 spawn a bonus.
			bonusProbability = 30 + (bonusProbability - minCapture) * koef;
			
			int chance = Random.Range(0, 100);

			if (bonusProbability > chance) {

				// Integer Random.Range excludes its maximum, so x is 7 to 32, z is 7 to 22 and
				// bonus is 0 to 2.
				x = Random.Range(7, 33);
				z = Random.Range(7, 23);

				bonus = Random.Range(0, 3);

				if (bonus == 0) {
					Instantiate(life, new Vector3(x, 25f, z), Quaternion.Euler(90f, 0f, 0f));
				}

				if (bonus == 1) {
					Instantiate(slowing, new Vector3(x, 25f, z), Quaternion.Euler(90f, 0f, 0f));
				}

				if (bonus == 2)	{
					Instantiate(acceleration, new Vector3(x, 25f, z), Quaternion.Euler(90f, 0f, 0f));
				}
			}

			// Progress is consumed on every attempt, whether or not a bonus spawned.
			old_progress = new_progress;
		}
	}

	public void resetProgress() {
		new_progress = level.getProgress();
		remainder = new_progress - old_progress;
		new_progress = 0;
		old_progress = 0;
	}

	public GameObject generateBonusAtPoint(Vector2 point) {
		bonus = Random.Range(0, 3);
		if (bonus == 0)
		{
			return Instantiate(life, new Vector3(point.x, 25f, point.y), Quaternion.Euler(90f, 0f, 0f));
		}

		if (bonus == 1)
		{
			return Instantiate(slowing, new Vector3(point.x, 25f, point.y), Quaternion.Euler(90f, 0f, 0f));
		}

		if (bonus == 2)
		{
			return Instantiate(acceleration, new Vector3(point.x, 25f, point.y), Quaternion.Euler(90f, 0f, 0f));
		}
		return null;
	}
}
