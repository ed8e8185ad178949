/*
 * Checks locally saved progress counters against fixed tier thresholds, reports each tier reached
 * to Unity's Social API as a completed achievement, and posts decoded scores to two leaderboards.
 * Most counters are stored in PlayerPrefs as strings that pass through Encryption.Decode with
 * Encryption.key and then int.Parse, while a few are plain PlayerPrefs ints or floats. The two
 * IEnumerator methods are coroutines that a MonoBehaviour must run with StartCoroutine, and they
 * spread their checks over several frames. Every unlock and score report uses the same
 * fire-and-forget call, whose callback only logs success or failure.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Static helpers only.
/// </summary>
public class AchievementAndLeader
{

	//пополнение баланса монет
	public static void checkRichManAchievements()
	{
		// The stored total is decoded and parsed again for each tier. When the key is missing, the
		// fallback is an encoded "250", so a fresh save counts as 250 coins and unlocks nothing.
		// Tiers are cumulative: a total of 12000 passes 3000 and 10000, which reports the first
		// and second tiers, and fails 25000. If the decoded text is not an integer, int.Parse
		// throws and the remaining checks do not run.
		if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S total coins", Encryption.Encode("250", Encryption.key)), Encryption.key)) >= 3000) {
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_rich_man_i);
		}
		if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S total coins", Encryption.Encode("250", Encryption.key)), Encryption.key)) >= 10000) {
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_rich_man_ii);
		}
		if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S total coins", Encryption.Encode("250", Encryption.key)), Encryption.key)) >= 25000) {
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_rich_man_iii);
		}
	}

	//пополнение баланса кристаллов
	public static void checkCollectorAchievements()
	{
		// "S total balls" is a plain int read with a default of 0, so a missing key unlocks no
		// tier, and a value of 5 reports the first and second tiers.
		if (PlayerPrefs.GetInt("S total balls") >= 2)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_collector_i);
		}
		if (PlayerPrefs.GetInt("S total balls") >= 5)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_collector_ii);
		}
		if (PlayerPrefs.GetInt("S total balls") >= 10)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_collector_iii);
		}
	}

	/// <summary>
	/// The stars argument arrives in the same encoded form as the stored counters and is decoded
	/// here rather than read from PlayerPrefs. Every step sits behind the authentication test, so
	/// an unauthenticated user gets no reports and the coroutine ends at once.
	/// </summary>
	public static System.Collections.IEnumerator checkAchievements(string stars)
	{
		// Authentication is tested only once, at the start, so the later groups still run if the
		// sign-in state changes during the frames the coroutine waits.
		if (Social.localUser.authenticated)
		{

			// GetInt returns 0 for a missing key, so this achievement needs a positive star count
			// saved under "StarsOfLevel1".
			if (PlayerPrefs.GetInt("StarsOfLevel1") > 0)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_beginner);
			}

			// Each WaitForEndOfFrame resumes the coroutine at the end of the current frame, so the
			// next group of checks and reports runs one frame later.
			yield return new WaitForEndOfFrame();

			//сбор звезд
			if (int.Parse(Encryption.Decode(stars, Encryption.key)) >= 10)
			{
				// With a decoded total of 40 stars, the first two tiers (10 and 35) are reported
				// and the third (75) is not.
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_stargazer_i);
			}
			if (int.Parse(Encryption.Decode(stars, Encryption.key)) >= 35)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_stargazer_ii);
			}
			if (int.Parse(Encryption.Decode(stars, Encryption.key)) >= 75)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_stargazer_iii);
			}

			yield return new WaitForEndOfFrame();

			//пополнение баланса монет
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S total coins", Encryption.Encode("250", Encryption.key)), Encryption.key)) >= 3000)
			{
				// These are the same coin checks as in checkRichManAchievements, with the same
				// encoded "250" default.
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_rich_man_i);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S total coins", Encryption.Encode("250", Encryption.key)), Encryption.key)) >= 10000)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_rich_man_ii);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S total coins", Encryption.Encode("250", Encryption.key)), Encryption.key)) >= 25000)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_rich_man_iii);
			}

			yield return new WaitForEndOfFrame();

			//сбор бонусов
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S bonuses pick up", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 15)
			{
				// The bonus, cut-off, lost-life and distance groups fall back to an encoded "0",
				// so a missing key parses as 0 and unlocks nothing in that group.
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_picker_i);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S bonuses pick up", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 50)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_picker_ii);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S bonuses pick up", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 150)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_picker_iii);
			}

			yield return new WaitForEndOfFrame();

			//сбои в расчетах
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S cut off", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 200)
			{
				// A cut-off count of 800 passes 200 and 750 and reports two tiers; the third tier
				// needs 1500.
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_tactician_i);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S cut off", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 750)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_tactician_ii);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S cut off", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 1500)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_tactician_iii);
			}

			yield return new WaitForEndOfFrame();

			//потеряно жизней
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S lost lifes", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 15)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_persistent_i);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S lost lifes", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 45)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_persistent_ii);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S lost lifes", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 100)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_persistent_iii);
			}

			yield return new WaitForEndOfFrame();

			//расстояние пройдено
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S distance", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 2500)
			{
				// Each comparison is greater-than-or-equal, so a stored distance of exactly 10000
				// reports the first and second tiers.
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_traveler_i);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S distance", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 10000)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_traveler_ii);
			}
			if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("S distance", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 25000)
			{
				AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_traveler_iii);
			}
		}
		yield break;
	}

	/// <summary>
	/// There is no authentication test here, so reports are attempted whatever the sign-in state.
	/// The first yield already defers every check by one frame.
	/// </summary>
	public static System.Collections.IEnumerator checkEndlessAchievements()
	{
		//максимальный множитель
		yield return new WaitForEndOfFrame();

		// The multiplier is a plain float with a default of 0; a stored 2.6 meets the second
		// threshold exactly and reports the first two tiers.
		if (PlayerPrefs.GetFloat("SE max multiplier") >= 1.7f)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_multiplier_i);
		}
		if (PlayerPrefs.GetFloat("SE max multiplier") >= 2.6f)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_multiplier_ii);
		}
		if (PlayerPrefs.GetFloat("SE max multiplier") >= 3.5f)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_multiplier_iii);
		}

		//максимальное число монет за бесконечную игру
		yield return new WaitForEndOfFrame();

		// This is the best coin count from one endless run, decoded like the cumulative counters
		// and falling back to an encoded "0".
		if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("SE max coins", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 100)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_profitable_i);
		}
		if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("SE max coins", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 350)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_profitable_ii);
		}
		if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("SE max coins", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 750)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_profitable_iii);
		}

		//максимальное число сбоев
		yield return new WaitForEndOfFrame();

		// This is a plain int with a default of 0; a value of 60 reports the first two tiers,
		// while 59 reports only the first.
		if (PlayerPrefs.GetInt("SE max cut off") >= 45)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_daredevil_i);
		}
		if (PlayerPrefs.GetInt("SE max cut off") >= 60)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_daredevil_ii);
		}
		if (PlayerPrefs.GetInt("SE max cut off") >= 75)
		{
			AchievementAndLeader.unlockAchievement(AchievementAndLeader.achievement_daredevil_iii);
		}

		yield return new WaitForEndOfFrame();

		//максимальное время бонуса
		if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("SE max time bonus", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 5000)
		{
			// The time-bonus value is compared with 5000, 12500 and 20000 as stored, with no unit
			// conversion here.
			AchievementAndLeader.unlockAchievement(achievement_highspeed_i);
		}
		if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("SE max time bonus", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 12500)
		{
			AchievementAndLeader.unlockAchievement(achievement_highspeed_ii);
		}
		if (int.Parse(Encryption.Decode(PlayerPrefs.GetString("SE max time bonus", Encryption.Encode("0", Encryption.key)), Encryption.key)) >= 20000)
		{
			AchievementAndLeader.unlockAchievement(achievement_highspeed_iii);
		}

		yield return new WaitForEndOfFrame();

		//максимальное количество бонусов
		if (PlayerPrefs.GetInt("SE max bonuses") >= 5)
		{
			// Fifteen bonuses in one run report the first two tiers; four report none.
			AchievementAndLeader.unlockAchievement(achievement_improved_i);
		}
		if (PlayerPrefs.GetInt("SE max bonuses") >= 15)
		{
			AchievementAndLeader.unlockAchievement(achievement_improved_ii);
		}
		if (PlayerPrefs.GetInt("SE max bonuses") >= 30)
		{
			AchievementAndLeader.unlockAchievement(achievement_improved_iii);
		}

		yield break;
	}

	//открытие достижений
	private static void unlockAchievement(string id)
	{
		// A progress of 100.0 marks the achievement as fully complete. Nothing here records
		// earlier reports, so tiers already unlocked are reported again on every check. The
		// callback only logs, so a failed report is neither retried nor returned to the caller.
		Social.ReportProgress(id, 100.0, delegate(bool success)
		{
			if (success)
			{
				Debug.Log("Ачивка открыта!");
				return;
			}
			Debug.Log("Ачивка не открывается...");
		});
	}

	//добавление рекорда
	public static void setNewRecord(string score)
	{
		// The score is decoded and parsed before the report, so a malformed string throws here
		// instead of reaching the leaderboard. The int widens to the long that ReportScore takes.
		Social.ReportScore(int.Parse(Encryption.Decode(score, Encryption.key)), leaderboard_kings_of_the_endless_mode, delegate(bool success)
		{
			if (success)
			{
				Debug.Log("Рекорд добавлен!");
				return;
			}
			Debug.Log("Рекорд не добавляется...");
		});
	}

	//добавление в таблицу рекордов
	public static void setNewStarRecord(string stars)
	{
		// This follows the same pattern as setNewRecord, posting the decoded star total to the
		// star-collectors leaderboard.
		Social.ReportScore(int.Parse(Encryption.Decode(stars, Encryption.key)), leaderboard_best_star_collectors, delegate(bool success)
		{
			if (success)
			{
				Debug.Log("Рекорд добавлен!");
				return;
			}
			Debug.Log("Рекорд не добавляется...");
		});
	}


	//id достижений
	//Общие достижения
	//Собрал X-е количество звезд
	private const string achievement_stargazer_i = GPGSIds.achievement_stargazer_i;
	private const string achievement_stargazer_ii = GPGSIds.achievement_stargazer_ii;
	private const string achievement_stargazer_iii = GPGSIds.achievement_stargazer_iii;

	//Всего заработано X-е количество монет
	private const string achievement_rich_man_i = GPGSIds.achievement_rich_man_i;
	private const string achievement_rich_man_ii = GPGSIds.achievement_rich_man_ii;
	private const string achievement_rich_man_iii = GPGSIds.achievement_rich_man_iii;

	//Всего заработано X-е количество кристаллов
	private const string achievement_collector_i = GPGSIds.achievement_collector_i;
	private const string achievement_collector_ii = GPGSIds.achievement_collector_ii;
	private const string achievement_collector_iii = GPGSIds.achievement_collector_iii;

	//Собрал X-е количество бонусов
	private const string achievement_picker_i = GPGSIds.achievement_picker_i;
	private const string achievement_picker_ii = GPGSIds.achievement_picker_ii;
	private const string achievement_picker_iii = GPGSIds.achievement_picker_iii;

	//Не допустил X-е количество сбоев в работе аппарата
	private const string achievement_tactician_i = GPGSIds.achievement_tactician_i;
	private const string achievement_tactician_ii = GPGSIds.achievement_tactician_ii;
	private const string achievement_tactician_iii = GPGSIds.achievement_tactician_iii;

	//Потерял X-е количество жизней аппаратом
	private const string achievement_persistent_i = GPGSIds.achievement_persistent_i;
	private const string achievement_persistent_ii = GPGSIds.achievement_persistent_ii;
	private const string achievement_persistent_iii = GPGSIds.achievement_persistent_iii;

	//Пересек зоны действия X-го количества станций
	private const string achievement_traveler_i = GPGSIds.achievement_traveler_i;
	private const string achievement_traveler_ii = GPGSIds.achievement_traveler_ii;
	private const string achievement_traveler_iii = GPGSIds.achievement_traveler_iii;

	//Бесконечная игра
	//Заработанный множитель 
	private const string achievement_multiplier_i = GPGSIds.achievement_multiplier_i;
	private const string achievement_multiplier_ii = GPGSIds.achievement_multiplier_ii;
	private const string achievement_multiplier_iii = GPGSIds.achievement_multiplier_iii;

	//Заработал X-е количество монет за одну игру
	private const string achievement_profitable_i = GPGSIds.achievement_profitable_i;
	private const string achievement_profitable_ii = GPGSIds.achievement_profitable_ii;
	private const string achievement_profitable_iii = GPGSIds.achievement_profitable_iii;

	//Не допустил X-е количество сбоев в работе аппарата за одну игру
	private const string achievement_daredevil_i = GPGSIds.achievement_daredevil_i;
	private const string achievement_daredevil_ii = GPGSIds.achievement_daredevil_ii;
	private const string achievement_daredevil_iii = GPGSIds.achievement_daredevil_iii;

	//Работал однин X-е количество секунд активации бонуса
	private const string achievement_highspeed_i = GPGSIds.achievement_highspeed_i;
	private const string achievement_highspeed_ii = GPGSIds.achievement_highspeed_ii;
	private const string achievement_highspeed_iii = GPGSIds.achievement_highspeed_iii;

	//Получил X-е количество бонусов за одну игру
	private const string achievement_improved_i = GPGSIds.achievement_improved_i;
	private const string achievement_improved_ii = GPGSIds.achievement_improved_ii;
	private const string achievement_improved_iii = GPGSIds.achievement_improved_iii;

	//Собрал свою первую звезду
	private const string achievement_beginner = GPGSIds.achievement_beginner;

	//Рекорд бесконечной игры
	private const string leaderboard_kings_of_the_endless_mode = GPGSIds.leaderboard_kings_of_the_endless_mode;

	//Сбор звезд
	private const string leaderboard_best_star_collectors = GPGSIds.leaderboard_best_star_collectors;
}
