/*
 * Keeps the player's coin balance and lifetime total in static fields, held only as
 * Encryption-encoded strings and saved to PlayerPrefs on each change. Every operation decodes,
 * does integer arithmetic and re-encodes. Awake must run before the static methods, since it loads
 * both fields or seeds each with 250.
 */
using UnityEngine;

public class XonixCoins : MonoBehaviour {

	private static string coins;
	private static string totalCoins;

	void Awake() {
		if (PlayerPrefs.HasKey("Xonix coins")) {
			coins = PlayerPrefs.GetString("Xonix coins");
		} else {
			coins = Encryption.Encode("250" ,Encryption.key);
		}

		if (PlayerPrefs.HasKey("S total coins")) {
			totalCoins = PlayerPrefs.GetString("S total coins");
		} else {
			totalCoins = Encryption.Encode("250" ,Encryption.key);
		}
	}

	public static void incCoins(string value) {
		coins = Encryption.Encode(string.Empty + (int.Parse(Encryption.Decode(coins, Encryption.key)) + int.Parse(Encryption.Decode(value, Encryption.key))), Encryption.key);
		totalCoins = Encryption.Encode(string.Empty + (int.Parse(Encryption.Decode(totalCoins, Encryption.key)) + int.Parse(Encryption.Decode(value, Encryption.key))), Encryption.key);
        PlayerPrefs.SetString("Xonix coins", coins);
        PlayerPrefs.SetString("S total coins", totalCoins);
    }

	public static void incCoins(int value) {
		coins = Encryption.Encode(string.Empty + (int.Parse(Encryption.Decode(coins, Encryption.key)) + value), Encryption.key);
		totalCoins = Encryption.Encode(string.Empty + (int.Parse(Encryption.Decode(totalCoins, Encryption.key)) + value), Encryption.key);
        PlayerPrefs.SetString("Xonix coins", coins);
        PlayerPrefs.SetString("S total coins", totalCoins);
    }

    /// <summary>
    /// Spends only when the balance covers the cost; otherwise it returns false and changes
    /// nothing. The lifetime total is never reduced.
    /// </summary>
    public static bool decCoins(string value) {
		if (int.Parse(Encryption.Decode(coins, Encryption.key)) >= int.Parse(Encryption.Decode(value, Encryption.key))) {
			coins = Encryption.Encode(string.Empty + (int.Parse(Encryption.Decode(coins, Encryption.key)) - int.Parse(Encryption.Decode(value, Encryption.key))), Encryption.key);
			PlayerPrefs.SetString("Xonix coins", coins);
			return true;
			
		} else {
			return false;
		}
	}
	public static string addCoinsForStarOfLevel(int level, int starNum) {

		if (level > 35) {
			level = 35;
		}

		// Base 80 plus 20 per full five levels, times 0.5 plus 0.25 per star. For example, level
		// 12 with 2 stars: (12-1)/5 = 2, 80 + 40 = 120, times 1.0 gives 120. Levels above 35 are
		// capped, so the base tops out at 200.
		string coinValue = Encryption.Encode(string.Empty + ((80 + Mathf.FloorToInt((level-1) / 5)*20) * (0.5f + 0.25f * starNum)), Encryption.key);

		incCoins(coinValue);

		return Encryption.Decode(coinValue, Encryption.key);
	}

	public static string getCoins() {
		return Encryption.Decode(coins,Encryption.key);
	}
}
