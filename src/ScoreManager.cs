/*
 * Keeps the level score, combo multiplier, time bonus and coin payouts. Every stored score is kept
 * minus a random key drawn in Start and shown as value plus key. Best scores persist as a pair of
 * stored value and key per level. changeScore turns score gains into coins, queueing them while a
 * coin animation is still running; Update pays out the queue once timerForAnim reaches zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {

	public TextMesh scoreText, highScoreText;
	public GameObject timeBonusText;

	/// <summary>
	/// score, oldScore and bestScore all hold the real value minus key; differences between them
	/// are unaffected by the key.
	/// </summary>
	private int level, score, oldScore, bestScore, key, iteration;
	private float timeBonus;
	private bool newRecord;
	private XonixCoins xc;
	private Translator translator;
	private int pointsPerCoin;
	private int scoreForCoin;
	private float timerForAnim;
	private bool animWait;
	private int coinStorage;
	private GameObject coinPic;

	public AudioClip coinDrop;

	private float multiplier = 1f;

	private string coinsOfLevel = Encryption.Encode("0", Encryption.key);

	// Use this for initialization
	void Start () {
		level = SceneManager.GetActiveScene().buildIndex;
		// The build index sets the points needed per coin: level 1 needs 1000 and level 5 needs
		// 500.
		pointsPerCoin = 1125 - (level * 125);
		xc = GameObject.Find ("Canvas").GetComponent<XonixCoins>();
		translator = GameObject.Find ("Canvas").GetComponent<Translator> ();
		coinPic = GameObject.Find ("Coins");
		// Random.Range with ints excludes the upper bound. score = -key makes the shown score 0.
		key = Random.Range (-32768, 32767);
		score = -key;
		oldScore = score;
		// Example: stored best 500 with K 100 and a new key 40 gives bestScore 560, which is shown
		// as 600.
		bestScore = PlayerPrefs.GetInt ("Best score " + level) + PlayerPrefs.GetInt ("K" + level) - key;
		highScoreText.text = translator.translateText ("Best score: ") + numToString (bestScore + key);
		setTimeBonus ();
		if (!PlayerPrefs.HasKey("SE max coins")) {
			PlayerPrefs.SetString ("SE max coins", coinsOfLevel);
		}
		if (!PlayerPrefs.HasKey("SE max time bonus")) {
			PlayerPrefs.SetString ("SE max time bonus", Encryption.Encode("0", Encryption.key));
		}
	}

	// Update is called once per frame
	void Update () {
		// timeBonus runs on scaled time, while the animation timer uses unscaled time. Coins held
		// back during an animation are paid out here once it ends.
		timeBonus -= Time.deltaTime;
		if (timerForAnim > 0) {
			timerForAnim -= Time.unscaledDeltaTime;
		} else if (animWait) {
			coinsOfLevel = Encryption.Encode((int.Parse (Encryption.Decode(coinsOfLevel, Encryption.key)) + coinStorage).ToString (), Encryption.key);
			if (int.Parse (Encryption.Decode(coinsOfLevel, Encryption.key)) > int.Parse (Encryption.Decode(PlayerPrefs.GetString ("SE max coins"), Encryption.key))) {
				PlayerPrefs.SetString ("SE max coins", coinsOfLevel);
			}
			coinPic.transform.Find ("New coins").Find ("Value").GetComponent<Text> ().text = "+" + coinStorage;
			coinStorage = 0;
			StartCoroutine (coinAnim ());
			animWait = false;
		}
	}

	void setTimeBonus() {
		// Levels outside 1 to 5 keep the previous timeBonus.
		switch (level) {
		case 1:
			timeBonus = 60;
			break;
		case 2:
			timeBonus = 75;
			break;
		case 3:
			timeBonus = 90;
			break;
		case 4:
			timeBonus = 115;
			break;
		case 5:
			timeBonus = 140;
			break;
		}
	}

	public void changeScore(float value) {
		// The gain is 10*value*multiplier truncated, so value 3 at x1.2 adds 36. Example for
		// coins: at 875 points per coin, 2000 pending points yield 2 coins and keep 250.
		score += (int)(10f * value * multiplier);
		scoreText.text = translator.translateText("Score: ") + numToString(score + key) + " (x" + multiplier + ")";
		scoreForCoin += score-oldScore;
		oldScore = score;
		if (scoreForCoin >= pointsPerCoin) {
			int coins = scoreForCoin / pointsPerCoin;
			scoreForCoin = scoreForCoin % pointsPerCoin;
			XonixCoins.incCoins (coins);
			if (timerForAnim > 0) {
				coinStorage += coins;
				animWait = true;
			} else { 
				coinsOfLevel = Encryption.Encode((int.Parse (Encryption.Decode(coinsOfLevel, Encryption.key)) + coins).ToString (), Encryption.key);
				if (int.Parse(Encryption.Decode(coinsOfLevel, Encryption.key)) > int.Parse(Encryption.Decode(PlayerPrefs.GetString("SE max coins"), Encryption.key))) {
					PlayerPrefs.SetString ("SE max coins", coinsOfLevel);
				}
				coinPic.transform.Find ("New coins").Find ("Value").GetComponent<Text> ().text = "+" + coins;
				StartCoroutine (coinAnim ());
			}
		}
		// A new best writes the current value and key as a pair, so the next session can rebuild
		// the real best.
		if (score > bestScore) {
			newRecord = true;
			PlayerPrefs.SetInt ("Best score " + level, score);
			PlayerPrefs.SetInt ("K" + level, key);
			bestScore = score;
		}
	}

	public void addScoreForTimeBonus() {
		if (timeBonus > 0) {
			// The shown bonus and the added score match: timeBonus*10 passed to changeScore is
			// multiplied by 10 again. With 12.345 s left at x1.5, both come to 1851.
			timeBonusText.GetComponent<TextMesh> ().text = "+ " + numToString ((Mathf.FloorToInt (timeBonus * 100 * multiplier))) + translator.translateText (" (time bonus)");
			timeBonusText.GetComponent<Animator> ().Play ("timeBonusAppearence", -1, -timerForAnim / 2f);
			timerForAnim += 2;
			changeScore (timeBonus * 10);	
			if (int.Parse (Encryption.Decode(PlayerPrefs.GetString ("SE max time bonus"), Encryption.key)) < Mathf.FloorToInt (timeBonus * 100 * multiplier)) {
				PlayerPrefs.SetString ("SE max time bonus", Encryption.Encode((Mathf.FloorToInt (timeBonus * 100 * multiplier)).ToString () + "", Encryption.key));
			}
		}
		// The bonus resets for the level whether or not any was awarded.
		setTimeBonus ();
	}
		
	public void incMultiplier() {
		multiplier += 0.1f;
		// Rounding to one decimal stops repeated 0.1 steps from drifting. changeScore(0) only
		// refreshes the text.
		multiplier = Mathf.Round (multiplier * 10) / 10;
		iteration++;
		changeScore (0);
		if (multiplier > PlayerPrefs.GetFloat("SE max multiplier")) {
			PlayerPrefs.SetFloat ("SE max multiplier", multiplier);
		}
	}

	/// <summary>
	/// Adds 1.85 s to timerForAnim, so coins earned during the animation are queued. After 1.66
	/// real seconds it updates the level coin total and plays the clip.
	/// </summary>
	IEnumerator coinAnim() {
		coinPic.GetComponent<Animator>().Play ("newCoins", -1, 0);
		timerForAnim += 1.85f;
		yield return new WaitForSecondsRealtime (1.66f);
		coinPic.transform.Find ("CoinsOfLevel").Find ("Value").GetComponent<Text> ().text = numToString(Encryption.Decode(coinsOfLevel, Encryption.key));
		if (!GameObject.Find("Music and SFX").GetComponent<Sounds>().isMute()) {
			AudioSource.PlayClipAtPoint (coinDrop, new Vector3 (20, 30, -5));
		}
	}

	/// <summary>
	/// Groups digits in threes from the right by building the string reversed and then reversing
	/// it, so 1234567 becomes 1 234 567.
	/// </summary>
	public static string numToString(int value) {
		string num = value.ToString ();
		string temp1 = "";
		int discr = num.Length;
		int count = 0;
		for (int i = discr - 1; i >= 0; i--) {
			if (count == 3) {
				temp1 += " ";
				count = 0;
			}
			temp1 += num [i];
			count++;
		}
		string temp2 = "";
		discr = temp1.Length;
		for (int i = discr - 1; i >= 0; i--) {
			temp2 += temp1 [i];
		}
		return temp2;
	}

	public static string numToString(string value) {
		string temp1 = "";
		int discr = value.Length;
		int count = 0;
		for (int i = discr - 1; i >= 0; i--) {
			if (count == 3) {
				temp1 += " ";
				count = 0;
			}
			temp1 += value [i];
			count++;
		}
		string temp2 = "";
		discr = temp1.Length;
		for (int i = discr - 1; i >= 0; i--) {
			temp2 += temp1 [i];
		}
		return temp2;
	}

	/// <summary>
	/// Sums the real best of each level 1 to 5 that has a saved entry, adding each stored value to
	/// its K, and returns the total encoded.
	/// </summary>
	public static string getTotalScore() {
		string total = Encryption.Encode("0", Encryption.key);
		if (PlayerPrefs.HasKey("Best score 1")) {
			total = Encryption.Encode((int.Parse(Encryption.Decode(total, Encryption.key)) + PlayerPrefs.GetInt ("Best score 1") + PlayerPrefs.GetInt ("K1")).ToString(), Encryption.key);
		}
		if (PlayerPrefs.HasKey("Best score 2")) {
			total = Encryption.Encode((int.Parse(Encryption.Decode(total, Encryption.key)) + PlayerPrefs.GetInt ("Best score 2") + PlayerPrefs.GetInt ("K2")).ToString(), Encryption.key);
		}
		if (PlayerPrefs.HasKey("Best score 3")) {
			total = Encryption.Encode((int.Parse(Encryption.Decode(total, Encryption.key)) + PlayerPrefs.GetInt ("Best score 3") + PlayerPrefs.GetInt ("K3")).ToString(), Encryption.key);
		}
		if (PlayerPrefs.HasKey("Best score 4")) {
			total = Encryption.Encode((int.Parse(Encryption.Decode(total, Encryption.key)) + PlayerPrefs.GetInt ("Best score 4") + PlayerPrefs.GetInt ("K4")).ToString(), Encryption.key);
		}
		if (PlayerPrefs.HasKey("Best score 5")) {
			total = Encryption.Encode((int.Parse(Encryption.Decode(total, Encryption.key)) + PlayerPrefs.GetInt ("Best score 5") + PlayerPrefs.GetInt ("K5")).ToString(), Encryption.key);
		}
		return total;
	}

	public bool isNewRecord() {
		return newRecord;
	}

	public int getScore() {
		return score + key;
	}

	public int getBestScore() {
		return bestScore + key;
	}

	public float getMultiplier() {
		return multiplier;
	}

	public int getIterationNum() {
		return iteration;
	}
}
