// Daily videos with the date service, ads between games, Play Games sign-in,
// achievements, leaderboards and the cloud save.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// Path of the rewarded video button in the menu canvas.
    /// </summary>
    const string Video = "Canvas/Video button";

    [Fact]
    public void ANewDayGivesThreeVideosEachPays100CoinsAndTheLastDisablesTheButton()
    {
        // Online, the menu stores the date as yyyy-MM-dd under "Curr date", which must match the
        // local clock's day.
        Game.Start(0, () => PlayerPrefs.SetInt("Tactum downloaded", -1));
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), PlayerPrefs.GetString("Curr date"));
        // A new day starts with 3 videos left.
        Assert.Equal("3", Game.Run("text " + Video + "/Video counter/Value").Trim());
        Game.Run("log", "click " + Video);
        Assert.Contains("ad rewardedVideo", Game.Run("log"));
        // The reward first shows as a pending "+ 100" beside 250. About a second later it is
        // folded into the total, giving 350.
        Assert.Equal("x 250  + 100", Game.Run("text Canvas/Shop and upgrades/Top panel/Coins/Value").Trim());
        Game.Run("wait 1.1");
        Assert.Equal("x 350", Game.Run("text Canvas/Shop and upgrades/Top panel/Coins/Value").Trim());
        Assert.Equal("2", Game.Run("text " + Video + "/Video counter/Value").Trim());

        // Reloading the menu on the same day keeps the count at 2.
        Game.Run("scene 0");
        Assert.Equal("2", Game.Run("text " + Video + "/Video counter/Value").Trim());
        // Two more videos pay 350 + 2 × 100 = 550 and use up the day, so the button is disabled
        // and its counter hidden.
        Game.Run("click " + Video, "click " + Video);
        Assert.Equal("550", XonixCoins.getCoins());
        Assert.False(Game.Get<Button>(Video).interactable);
        Assert.False(Game.Find(Video + "/Video counter").activeSelf);
        Game.NoExceptions();

        // Offline there is no date: the menu starts and no day is stored.
        Game.Offline(() => Game.Start(0));
        Assert.False(PlayerPrefs.HasKey("Curr date"));
        Game.NoExceptions();
    }

    [Fact]
    public void LossesAndWinsAddToTheAdsScoreAndAnInterstitialShowsOnceItIsDue()
    {
        // One life makes the first run into the player's own mark end the game. The joystick
        // tutorial is marked done, so it does not open on scene 7.
        Game.Start(7, () => { PlayerPrefs.SetInt("Tutorial joystick", 1); PlayerPrefs.SetInt("Lifes", 1); PlayerPrefs.SetInt("Speed", 8); });
        Game.Resume();
        Game.RunIntoOwnMark();
        Game.Run("key Escape");
        // That single loss raises the ads score to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Ads score"));
        // At a score of 1, a restart shows no interstitial.
        Game.Run("log", "click Text and sprites/Win or lose/Restart button");
        Assert.DoesNotContain("ad video", Game.Run("log"));
        // With the score set to 3, leaving for the menu shows the video, resets the score to 0 and
        // still reaches scene 0.
        PlayerPrefs.SetInt("Ads score", 3);
        Game.Run("click Text and sprites/Canvas/Pause menu/Start buttons/Menu button", "wait 0.5");
        Assert.Contains("ad video", Game.Run("log"));
        Assert.Equal(0, PlayerPrefs.GetInt("Ads score"));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Game.NoExceptions();
    }

    [Fact]
    public void PlayGamesSignsInReportsAchievementsAndScoresAndKeepsTheCloudCopyWithMoreProgress()
    {
        Game.InCloudFolder(folder =>
        {
            // Without the Play Games package, the achievements button stays disabled.
            Game.Start(0, () => { PlayerPrefs.SetInt("Tactum downloaded", -1); PlayerPrefs.SetInt("StarsOfLevel1", 3); });
            Assert.False(Game.Get<Button>("Canvas/Achievements").interactable);

            Game.Start(0, () => { PlayerPrefs.SetInt("Tactum downloaded", -1); PlayerPrefs.SetInt("StarsOfLevel1", 3); },
                ("ANDROID_PACKAGES", "com.google.android.play.games"));
            Assert.True(Game.Get<Button>("Canvas/Achievements").interactable);
            Assert.True(Game.Get<Button>("Canvas/Leaderboard").interactable);
            // After sign-in, the menu reports BEGINNER, the star leaderboard with the 3 stars of
            // level 1 and the endless leaderboard with 0.
            Game.Run("wait 0.5");
            string log = Game.Run("log");
            Assert.Contains("achievement ACHIEVEMENT_BEGINNER_ID", log);
            Assert.Contains("score LEADERBOARD_BEST_STAR_COLLECTORS_ID 3", log);
            Assert.Contains("score LEADERBOARD_KINGS_OF_THE_ENDLESS_MODE_ID 0", log);
            // The buttons open the achievement and leaderboard lists, which show the same values.
            Game.Run("click Canvas/Achievements", "click Canvas/Leaderboard");
            log = Game.Run("log");
            Assert.Contains("achievements: ACHIEVEMENT_BEGINNER_ID", log);
            Assert.Contains("leaderboards: LEADERBOARD_BEST_STAR_COLLECTORS_ID 3", log);

            // An endless game over reports the endless leaderboard and achievements and saves to the cloud.
            PlayerPrefs.SetInt("SE max bonuses", 5);
            // Scene 1 is the endless mode, where LoseEveryLife ends the game.
            Game.Run("scene 1", "log");
            Game.Resume();
            EndlessTests.LoseEveryLife();
            Game.Run("wait 0.5");
            log = Game.Run("log");
            Assert.Contains("score LEADERBOARD_KINGS_OF_THE_ENDLESS_MODE_ID", log);
            Assert.Contains("achievement ACHIEVEMENT_IMPROVED_I_ID", log);
            Assert.Contains("cloud saved Cloud", log);
            // The file must equal what CloudSave produces right now, so the game over saved the
            // current data.
            string saved = File.ReadAllText(Path.Combine(folder, "Cloud"));
            Assert.Equal(Game.Get<CloudSave>("Skins storage").PrepareDataForStorage(), saved);

            // A won level reports the star leaderboard and the star achievements.
            LevelTests.FastBall();
            Game.Run("scene 7");
            Game.Resume();
            LevelTests.WinByCuts();
            Game.Run("wait 0.5");
            log = Game.Run("log");
            Assert.Contains("score LEADERBOARD_BEST_STAR_COLLECTORS_ID " + (3 + PlayerPrefs.GetInt("StarsOfLevel2")), log);
            Assert.Contains("achievement ACHIEVEMENT_BEGINNER_ID", log);
            saved = File.ReadAllText(Path.Combine(folder, "Cloud"));

            // A cloud copy with more coins overwrites the local data and reloads the menu.
            string richer = saved.Replace(saved.Split('_')[0], Encryption.Encode("9000", Encryption.key));
            File.WriteAllText(Path.Combine(folder, "Cloud"), richer);
            // Loading the menu adopts the richer copy, overwrites the local coins and ends back on
            // scene 0.
            Game.Run("scene 0", "wait 0.2");
            Assert.Equal("9000", Encryption.Decode(PlayerPrefs.GetString("S total coins"), Encryption.key));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

            // A copy with less is ignored.
            PlayerPrefs.SetString("S total coins", Encryption.Encode("9500", Encryption.key));
            // Local 9500 is more than the cloud's 9000, so the load leaves the local value alone.
            Game.Run("scene 0", "wait 0.2");
            Assert.Equal("9500", Encryption.Decode(PlayerPrefs.GetString("S total coins"), Encryption.key));

            // A conflict keeps the copy with more progress.
            string poorer = richer.Replace(richer.Split('_')[0], Encryption.Encode("100", Encryption.key));
            File.WriteAllText(Path.Combine(folder, "Cloud"), poorer);
            File.WriteAllText(Path.Combine(folder, "Cloud.unmerged"), richer);
            Game.Run("scene 0", "wait 0.2");
            Assert.False(File.Exists(Path.Combine(folder, "Cloud.unmerged")));
            Assert.Equal(richer, File.ReadAllText(Path.Combine(folder, "Cloud")));
            Game.NoExceptions();
        });
    }

    [Fact]
    public void ANewPlayersCloudCopyWithoutCoinsLetsTheNextMenuReportAndLosesAConflictToMoreCoins()
    {
        Game.InCloudFolder(folder =>
        {
            // A new player starts from the menu and reaches level 1 through the level grid.
            Game.Start(0, () => PlayerPrefs.SetInt("Speed", 8), ("ANDROID_PACKAGES", "com.google.android.play.games"));
            Game.Run("click Canvas/Levels button", "wait 1", "click Canvas/Levels/Grid/Level 1", "wait 1");
            Game.Resume();
            // Two runs into the player's own mark, 2.5 s apart, open the last chance window.
            // Letting it run out for 5.5 s leads to the win-or-lose menu button.
            Game.RunIntoOwnMark();
            Game.Run("wait 2.5");
            Game.RunIntoOwnMark();
            Assert.True(Game.Find("Text and sprites/Canvas/Last chance window").activeSelf);
            Game.Run("wait 5.5", "click Text and sprites/Win or lose/Menu button", "wait 0.5", "log", "scene 0", "wait 0.5");
            string log = Game.Run("log");
            // With no stars and no endless score, both leaderboards still get 0.
            Assert.Contains("score LEADERBOARD_BEST_STAR_COLLECTORS_ID 0", log);
            Assert.Contains("score LEADERBOARD_KINGS_OF_THE_ENDLESS_MODE_ID 0", log);

            string fresh = File.ReadAllText(Path.Combine(folder, "Cloud"));
            // The fresh copy starts with "?_" where the coins field goes. Replacing the first
            // character with encoded 9000 gives a richer copy with everything else unchanged.
            Assert.StartsWith("?_", fresh);
            string richer = Encryption.Encode("9000", Encryption.key) + fresh.Substring(1);
            // Whichever side holds it, the richer copy must end up in "Cloud".
            foreach (var (original, unmerged) in new[] { (fresh, richer), (richer, fresh) })
            {
                File.WriteAllText(Path.Combine(folder, "Cloud"), original);
                File.WriteAllText(Path.Combine(folder, "Cloud.unmerged"), unmerged);
                Game.Run("scene 0", "wait 0.2");
                Assert.Equal(richer, File.ReadAllText(Path.Combine(folder, "Cloud")));
            }
            Game.NoExceptions();
        });
    }
}
