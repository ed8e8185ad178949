// Rules under endless mode and Play Games: score and coin arithmetic, the multiplier's rounding,
// the time bonus by level, the cloud copy comparison both ways and the achievement thresholds.
using System.IO;
using UnityEngine;
using Xunit;

public class ScoreRulesTests
{
    /// <summary>
    /// Evaluated on each access, so it finds the score manager of whichever scene is current.
    /// </summary>
    static ScoreManager Score => Game.Get<ScoreManager>("Field Controller");

    [Fact]
    public void ScoreIsTenATileTimesTheMultiplierAndHigherLevelsPayACoinForFewerPoints()
    {
        Game.Start(5);
        // Five steps from 1.0 reach 1.5, so each step adds 0.1.
        for (int i = 0; i < 5; i++) Score.incMultiplier();
        Assert.Equal(1.5f, Score.getMultiplier());
        // 5 tiles × 10 × 1.5 = 75 points. Then 30 × 10 × 1.5 = 450 more, for 525 in all.
        Score.changeScore(5);
        Assert.Equal(75, Score.getScore());
        Score.changeScore(30);
        Assert.Equal(525, Score.getScore());
        // On scene 5 these 525 points earn one coin, raising the starting 250 to 251.
        Assert.Equal("251", XonixCoins.getCoins());
        // Twenty more steps give 1.5 + 20 × 0.1 = 3.5, and the best multiplier is saved under "SE
        // max multiplier".
        for (int i = 0; i < 20; i++) Score.incMultiplier();
        Assert.Equal(3.5f, Score.getMultiplier());
        Assert.Equal(3.5f, PlayerPrefs.GetFloat("SE max multiplier"));
        Game.NoExceptions();
    }

    [Theory]
    [InlineData(1, 60)]
    [InlineData(3, 90)]
    [InlineData(5, 140)]
    public void TheTimeBonusStartsFromTheLevelsTimeAndCountsDown(int level, int seconds)
    {
        Game.Start(level);
        Game.Resume();
        Game.Run("wait 10");
        Score.addScoreForTimeBonus();
        // The text is read up to the first "(", and the "+" and the grouping spaces are removed
        // before parsing.
        int bonus = int.Parse(Game.Run("text Text and sprites/Time bonus").Split('(')[0].Replace("+", "").Replace(" ", ""));
        // The bonus is about 100 points per second left. Level 1 starts at 60 s, so after 10 s it
        // lies between 4 900 and 5 000, which allows one second of slack.
        Assert.InRange(bonus, (seconds - 11) * 100, (seconds - 10) * 100);
        Game.NoExceptions();
    }

    /// <summary>
    /// Builds the cloud data string of a save whose encoded coins and distance keys hold the given
    /// values.
    /// </summary>
    static string Copy(int totalCoins, int distance)
    {
        Game.Start(0, () => PlayerPrefs.SetInt("Tactum downloaded", -1));
        PlayerPrefs.SetString("S total coins", Encryption.Encode("" + totalCoins, Encryption.key));
        PlayerPrefs.SetString("S distance", Encryption.Encode("" + distance, Encryption.key));
        return Game.Get<CloudSave>("Canvas").PrepareDataForStorage();
    }

    [Fact]
    public void AConflictKeepsTheCopyWithMoreCoinsThenMoreDistanceAndTheOriginalOnATie()
    {
        Game.InCloudFolder(folder =>
        {
            // Each tuple holds the "Cloud" copy, the "Cloud.unmerged" copy and which one must
            // survive. 500 coins beat 400 even against 90 distance to 10, and 500 beats 400 from
            // the unmerged side too. At equal coins, 11 distance beats 10, and a full tie keeps
            // the original.
            foreach (var (original, unmerged, kept) in new[]
            {
                (Copy(500, 10), Copy(400, 90), 0), (Copy(400, 10), Copy(500, 9), 1),
                (Copy(500, 10), Copy(500, 11), 1), (Copy(500, 10), Copy(500, 10), 0),
            })
            {
                File.WriteAllText(Path.Combine(folder, "Cloud"), original);
                File.WriteAllText(Path.Combine(folder, "Cloud.unmerged"), unmerged);
                // With the Play Games package listed in ANDROID_PACKAGES, loading the menu
                // resolves the two files into "Cloud".
                Game.Start(0, () => PlayerPrefs.SetInt("Tactum downloaded", -1), ("ANDROID_PACKAGES", "com.google.android.play.games"));
                Assert.Equal(kept == 0 ? original : unmerged, File.ReadAllText(Path.Combine(folder, "Cloud")));
            }
            Game.NoExceptions();
        });
    }

    [Fact]
    public void AchievementsUnlockAtTheirThresholds()
    {
        Game.Start(0, () =>
        {
            PlayerPrefs.SetInt("Tactum downloaded", -1);
            // Each value sits between two tiers, so the first list below must be reported and the
            // second must not. The 199 cut-offs unlock nothing, and the 2500 distance unlocks only
            // the first traveler tier. The 10000 coins unlock the first two rich tiers, 1.7 the
            // first multiplier tier and 5 balls the first two collector tiers. No level stars are
            // set, and BEGINNER stays locked.
            PlayerPrefs.SetString("S cut off", Encryption.Encode("199", Encryption.key));
            PlayerPrefs.SetString("S distance", Encryption.Encode("2500", Encryption.key));
            PlayerPrefs.SetString("S total coins", Encryption.Encode("10000", Encryption.key));
            PlayerPrefs.SetFloat("SE max multiplier", 1.7f);
            PlayerPrefs.SetInt("S total balls", 5);
        }, ("ANDROID_PACKAGES", "com.google.android.play.games"));
        Game.Run("wait 0.5");
        string log = Game.Run("log");
        foreach (string id in new[] { "TRAVELER_I", "RICH_MAN_I", "RICH_MAN_II", "MULTIPLIER_I", "COLLECTOR_I", "COLLECTOR_II" })
            Assert.Contains("achievement ACHIEVEMENT_" + id + "_ID", log);
        foreach (string id in new[] { "TACTICIAN_I", "TRAVELER_II", "RICH_MAN_III", "MULTIPLIER_II", "COLLECTOR_III", "BEGINNER" })
            Assert.DoesNotContain("achievement ACHIEVEMENT_" + id + "_ID", log);
        Game.NoExceptions();
    }
}
