// The menu's panels, exit, popups, cross-promotion, language, sound, level select, shop and
// upgrades, and statistics.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu scene is driven through the host's click, key and text commands. Panel state is read
/// from positions, active flags and stored values.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// This returns the host's description of the object, which starts with "active" or "inactive"
    /// and can carry more, such as "active, not interactable".
    /// </summary>
    static string At(string path) => Game.Run("active " + path).Trim();
    /// <summary>
    /// In these tests a panel reads z 0 when shown and z 1000 when hidden.
    /// </summary>
    static float Z(string path) => Game.Find(path).GetComponent<RectTransform>().anchoredPosition3D.z;
    static float X(string path) => Game.Find(path).transform.localPosition.x;

    /// <summary>The promoted app's id, as Menu.Awake asks the device for it.</summary>
    static string PromotedApp() => Regex.Match(File.ReadAllText(Path.Combine(Root(), "src", "Menu.cs")), "checkApplication\\(\"([^\"]+)\"").Groups[1].Value;
    /// <summary>
    /// The search walks up from the test binaries' directory until it finds Game.slnx.
    /// Path.GetDirectoryName returns null at the filesystem root, and Path.Combine then throws.
    /// </summary>
    static string Root()
    {
        string dir = System.AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    [Fact]
    public void PanelsSlideInAndCloseWithEscapeOrBackAndTheSettingsDrawersToggle()
    {
        Game.Start(0, () => { PlayerPrefs.SetInt("Tactum downloaded", -1); PlayerPrefs.SetInt("Tutorial bonus", 1); });
        Game.Run("click Canvas/Levels button", "wait 0.2");
        // After 0.2 s the levels button is partway through sliding from 0 to −600.
        Assert.True(X("Canvas/Levels button") < 0 && X("Canvas/Levels button") > -600);
        Game.Run("wait 1");
        Assert.Equal(-600, X("Canvas/Levels button"));
        Assert.Equal(600, X("Canvas/Achievements"));
        Assert.Equal(0, Z("Canvas/Levels"));
        // Escape reverses the slide, putting the button back at 0 and the panel back at z 1000.
        Game.Run("key Escape", "wait 1.5");
        Assert.Equal(0, X("Canvas/Levels button"));
        Assert.Equal(1000, Z("Canvas/Levels"));
        foreach (string panel in new[] { "Infinity levels", "Shop and upgrades", "Statistics" })
        {
            // Each panel is opened by its own button. "Shop and upgrades" is opened by "Upgrades
            // button".
            string button = panel == "Infinity levels" ? "Infinity levels button" : panel == "Statistics" ? "Statistics button" : "Upgrades button";
            Game.Run("click Canvas/" + button, "wait 1.5");
            Assert.Equal(0, Z("Canvas/" + panel));
            Game.Run("click Canvas/" + panel + "/Back button", "wait 1.5");
            Assert.Equal(1000, Z("Canvas/" + panel));
            Assert.Equal(0, X("Canvas/Levels button"));
        }
        // The first click opens the settings drawer to y 0, and the second closes it to y −190.
        Game.Run("click Canvas/Settings button", "wait 1");
        Assert.Equal(0, Game.Find("Canvas/Settings button/Content").transform.localPosition.y);
        Game.Run("click Canvas/Settings button", "wait 1");
        Assert.Equal(-190, Game.Find("Canvas/Settings button/Content").transform.localPosition.y);
        Game.Run("click Canvas/Extra settings button", "wait 1");
        Assert.Equal(0, Game.Find("Canvas/Extra settings button/Content").transform.localPosition.y);
        Game.NoExceptions();
    }

    [Fact]
    public void EscapeOnTheMainMenuShowsTheExitWindowForTwoSecondsAndASecondEscapeQuits()
    {
        Game.Start(0, () => PlayerPrefs.SetInt("Tactum downloaded", -1));
        Game.Run("key Escape");
        Assert.StartsWith("active", At("Canvas/Exit window"));
        // The exit window hides itself after 2 s, so it is gone at 2.1 s.
        Game.Run("wait 2.1");
        Assert.StartsWith("inactive", At("Canvas/Exit window"));
        // The second Escape comes 1 s after the first, while the exit window is open, and requests
        // a quit. The flag is reset so that later tests do not see it.
        Game.Run("key Escape", "wait 1", "log", "key Escape");
        Assert.True(Engine.QuitRequested);
        Engine.QuitRequested = false;
        Game.NoExceptions();
    }

    [Fact]
    public void TheRateWindowOpensAtReminderEightAndEachAnswerSetsTheReminder()
    {
        // Rate and "Don't disturb" set the reminder to −10000, while "Maybe later" sets it to 0.
        // The window opens on a new profile whose reminder is 8.
        foreach (var (button, reminder) in new[] { ("Rate", -10000), ("Don't disturb", -10000), ("Maybe later", 0) })
        {
            Game.Start(0, () => { PlayerPrefs.SetInt("Tactum downloaded", -1); PlayerPrefs.SetInt("Rate reminder", 8); });
            Assert.StartsWith("active", At("Canvas/Rate app window"));
            Assert.Equal("Rate our game!", Game.Run("text Canvas/Rate app window/Title").Trim());
            Game.Run("log", "click Canvas/Rate app window/" + button);
            Assert.Equal(reminder, PlayerPrefs.GetInt("Rate reminder"));
            Assert.StartsWith("inactive", At("Canvas/Rate app window"));
            // Only the Rate answer opens the store link.
            Assert.Equal(button == "Rate", Game.Run("log").Contains("url https://play.google.com/store/apps/details?id="));
        }
        Game.Start(0, () => { PlayerPrefs.SetInt("Tactum downloaded", -1); PlayerPrefs.SetInt("Rate reminder", 8); });
        // Escape dismisses the rate window as "Maybe later" would, setting the reminder to 0
        // without opening the exit window.
        Game.Run("key Escape");
        Assert.Equal(0, PlayerPrefs.GetInt("Rate reminder"));
        Assert.StartsWith("inactive", At("Canvas/Exit window"));

        Game.Run("click Canvas/Extra settings button/Content/Privacy button");
        Assert.StartsWith("active", At("Canvas/Privacy policy window"));
        Game.Run("key Escape");
        Assert.StartsWith("inactive", At("Canvas/Privacy policy window"));
        // Read opens the privacy link and closes the window.
        Game.Run("click Canvas/Extra settings button/Content/Privacy button", "log", "click Canvas/Privacy policy window/Read");
        Assert.StartsWith("inactive", At("Canvas/Privacy policy window"));
        Assert.Contains("url https://unity3d.com/legal/privacy-policy", Game.Run("log"));
        Game.NoExceptions();
    }

    [Fact]
    public void CrossPromotionShowsTheAdUntilTheAppIsInstalledThenThanksWith3000CoinsOnce()
    {
        // No "Tactum downloaded" value is set on this profile, so the ad window shows on load.
        Game.Start(0);
        Assert.StartsWith("active", At("Canvas/Ad window"));
        Game.Run("log", "click Canvas/Ad window/Page button");
        Assert.Contains("url https://play.google.com/store/apps/details?id=" + PromotedApp(), Game.Run("log"));
        Assert.StartsWith("inactive", At("Canvas/Ad window"));

        // Listing the promoted app id in ANDROID_PACKAGES makes the reloaded menu treat the app as
        // installed. Game.Start clears this variable as well.
        System.Environment.SetEnvironmentVariable("ANDROID_PACKAGES", PromotedApp());
        Game.Run("scene 0");
        Assert.StartsWith("inactive", At("Canvas/Ad window"));
        Assert.StartsWith("active", At("Canvas/Thanks window"));
        // 3000 coins are added to the starting 250. The shop label groups thousands with a space,
        // giving "x 3 250".
        Assert.Equal("3250", XonixCoins.getCoins());
        Assert.Equal("x 3 250", Game.Run("text Canvas/Shop and upgrades/Top panel/Coins/Value").Trim());
        // After a close and a reload, neither the window nor the coins are given a second time.
        Game.Run("click Canvas/Thanks window/Close", "scene 0");
        Assert.StartsWith("inactive", At("Canvas/Thanks window"));
        Assert.Equal("3250", XonixCoins.getCoins());
        System.Environment.SetEnvironmentVariable("ANDROID_PACKAGES", null);
        Game.NoExceptions();
    }

    [Fact]
    public void TheLanguageButtonSwitchesEveryStaticTextAndIsRemembered()
    {
        Game.Start(0);
        Assert.Equal("Levels", Game.Run("text Canvas/Levels button/Text").Trim());
        // With English selected, translateText turns a Russian phrase into its English text.
        Assert.Equal("Try again!", Game.Get<Translator>("Canvas").translateText("Попробуйте ещё раз!"));
        Game.Run("click Canvas/Settings button/Content/Language button");
        Assert.Equal("Уровни", Game.Run("text Canvas/Levels button/Text").Trim());
        Assert.Equal("RU", Game.Run("text Canvas/Settings button/Content/Language button/Text").Trim());
        // The choice is stored as "RU", so the reload shows Russian, including the rate window's
        // title.
        Assert.Equal("RU", PlayerPrefs.GetString("Language"));
        Game.Run("scene 0");
        Assert.Equal("Уровни", Game.Run("text Canvas/Levels button/Text").Trim());
        Assert.Equal("Оцените нашу игру!", Game.Run("text Canvas/Rate app window/Title").Trim());
        Game.Run("click Canvas/Settings button/Content/Language button");
        Assert.Equal("Levels", Game.Run("text Canvas/Levels button/Text").Trim());

        // A new profile takes its language from the system language.
        Game.Start(0, ("SYSTEM_LANGUAGE", "Russian"));
        Assert.Equal("Уровни", Game.Run("text Canvas/Levels button/Text").Trim());
        Game.NoExceptions();
    }

    [Fact]
    public void MusicAndSoundTogglesSwapSpritesMuteAndAreRemembered()
    {
        Game.Start(0, () => PlayerPrefs.SetInt("Tactum downloaded", -1));
        // Both buttons are switched off, and the log is read so that the later check only covers
        // sounds from the navigation that follows.
        Game.Run("click Canvas/Settings button/Content/Music button", "click Canvas/Settings button/Content/Sound button", "log");
        Assert.True(Game.Get<AudioSource>("Main Camera").mute);
        Assert.Equal("no music", Game.Get<Image>("Canvas/Settings button/Content/Music button").sprite.name);
        Assert.Equal("no sound", Game.Get<Image>("Canvas/Settings button/Content/Sound button").sprite.name);
        Game.Run("click Canvas/Levels button", "wait 1.5", "key Escape", "wait 1.5");
        // With sound off, opening and closing the levels panel logs no sound entry.
        Assert.DoesNotContain("sound ", Game.Run("log"));
        Game.Run("scene 0");
        Assert.True(Game.Get<AudioSource>("Main Camera").mute);
        // After a reload the muted state comes back from storage. Turning sound on makes the next
        // button press log its sound.
        Assert.True(Game.Get<Sounds>("Canvas").isMute());
        Game.Run("click Canvas/Settings button/Content/Sound button", "log", "click Canvas/Levels button");
        Assert.Contains("sound button press", Game.Run("log"));
        Game.NoExceptions();
    }

    [Fact]
    public void LevelButtonsOpenUpToOnePastTheLastCompletedWithTheirStarsAndEndlessLevelsByScore()
    {
        // "LevelsComplete" 3 opens level buttons 1 to 4, one past the last completed. The expected
        // best score of 100 000 for endless level 1 equals "Best score 1" 90000 plus "K1" 10000,
        // and the total of 200 000 adds "Best score 2".
        Game.Start(0, () =>
        {
            PlayerPrefs.SetInt("LevelsComplete", 3);
            PlayerPrefs.SetInt("StarsOfLevel1", 3);
            PlayerPrefs.SetInt("StarsOfLevel2", 1);
            PlayerPrefs.SetInt("Tutorial bonus", 1);
            PlayerPrefs.SetInt("Best score 1", 90000);
            PlayerPrefs.SetInt("K1", 10000);
            PlayerPrefs.SetInt("Best score 2", 100000);
        });
        Game.Run("wait 1");
        for (int i = 1; i <= 5; i++)
            Assert.Equal(i <= 4, Game.Get<Button>("Canvas/Levels/Grid/Level " + i).interactable);
        Assert.Equal("full star", Game.Get<Image>("Canvas/Levels/Grid/Level 1/Stars/Third star").sprite.name);
        Assert.Equal("full star", Game.Get<Image>("Canvas/Levels/Grid/Level 2/Stars/First star").sprite.name);
        Assert.Equal("empty star", Game.Get<Image>("Canvas/Levels/Grid/Level 2/Stars/Second star").sprite.name);
        Assert.True(Game.Get<Button>("Canvas/Infinity levels/Endless level 2").interactable);
        Assert.False(Game.Get<Button>("Canvas/Infinity levels/Endless level 3").interactable);
        Assert.Equal("Best score: 100 000", Game.Run("text Canvas/Infinity levels/Endless level 1/Best score").Trim());
        Assert.Equal("Total score: 200 000", Game.Run("text Canvas/Infinity levels/Total score/Best score").Trim());

        // Clicking locked level 5 leaves the menu loaded. Level 4 loads scene 9.
        Game.Run("click Canvas/Levels button", "wait 1.5", "click Canvas/Levels/Grid/Level 5", "wait 0.5");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Game.Run("click Canvas/Levels/Grid/Level 4", "wait 0.5");
        Assert.Equal(9, SceneManager.GetActiveScene().buildIndex);
        Game.NoExceptions();
    }

    [Fact]
    public void UpgradesCostMoreEachRateUpToFiveAndAreRefusedWithoutCoins()
    {
        Game.Start(0, () => PlayerPrefs.SetInt("Tactum downloaded", -1));
        const string Shop = "Canvas/Shop and upgrades";
        const string Row = Shop + "/Upgrades/Acceleration bonus";
        Game.Run("click Canvas/Upgrades button", "wait 1.5", "click " + Shop + "/Buttons panel/Upgrades button");
        Assert.StartsWith("active", At(Shop + "/Upgrades"));
        Assert.StartsWith("inactive", At(Shop + "/Ball shop"));
        Assert.Equal("x 250", Game.Run("text " + Shop + "/Top panel/Coins/Value").Trim());
        // The first upgrade costs 500 against the starting 250, so the click is refused. The rate
        // is never stored and the coins stay the same.
        Assert.Equal("500", Game.Run("text " + Row + "/Upgrade button/Coin pic/Value").Trim());
        Game.Run("click " + Row + "/Upgrade button");
        Assert.False(PlayerPrefs.HasKey("Accel rate"));
        Assert.Equal("250", XonixCoins.getCoins());

        // 7500 more gives 7750, which is exactly 500 + 1000 + 2000 + 4000 + 250. The cost doubles
        // with each rate, and four purchases take the rate from 1 to 5, leaving 250.
        XonixCoins.incCoins(7500);
        foreach (int cost in new[] { 500, 1000, 2000, 4000 })
        {
            Assert.Equal(ScoreManager.numToString(cost), Game.Run("text " + Row + "/Upgrade button/Coin pic/Value").Trim());
            Game.Run("click " + Row + "/Upgrade button");
        }
        Assert.Equal(5, PlayerPrefs.GetInt("Accel rate"));
        Assert.Equal("250", XonixCoins.getCoins());
        Assert.Equal("x 250", Game.Run("text " + Shop + "/Top panel/Coins/Value").Trim());
        // At rate 5 the fifth scale segment turns green, the button stops being interactable, and
        // its "Big text" is shown.
        Assert.Equal(new Color(0.36f, 1f, 0.25f), Game.Get<Image>(Row + "/Scale/Segment 5").color);
        Assert.StartsWith("active, not interactable", At(Row + "/Upgrade button"));
        Assert.StartsWith("active", At(Row + "/Upgrade button/Big text"));
        // The slowing upgrade was never bought, so its key is absent and the default of 1 is
        // returned.
        Assert.Equal(1, PlayerPrefs.GetInt("Slow rate", 1));

        Game.Run("click " + Shop + "/Coins shop button");
        Assert.StartsWith("active", At(Shop + "/Coins shop"));
        Game.Run("click " + Shop + "/Coins shop/Close");
        Assert.StartsWith("inactive", At(Shop + "/Coins shop"));
        Game.Run("click " + Shop + "/Buttons panel/Ball shop button");
        Assert.StartsWith("active", At(Shop + "/Ball shop"));
        Game.NoExceptions();
    }

    [Fact]
    public void StatisticsShowDefaultsOnANewProfileAndTheStoredFiguresAfterPlaying()
    {
        Game.Start(0, () => PlayerPrefs.SetInt("Tactum downloaded", -1));
        Game.Run("click Canvas/Statistics button");
        string[] figures = { "Total stars", "Total coins", "Total balls", "Bonuses picked up", "Cut off territory", "Lost lives", "Total distance",
            "Max multiplier", "Max coins", "Max cut off territory", "Max time bonus", "Max bonuses picked up" };
        // On a new profile, "0/120" covers 40 levels of 3 stars, and 250 is the starting coins.
        Assert.Equal(new[] { "0/120", "250", "1", "0", "0", "0", "0", "x1", "0", "0%", "0", "0" },
            figures.Select(f => Game.Run("text Canvas/Statistics/" + f).Trim()).ToArray());

        // The ball goes up, right and back down in scene 8, cutting off one piece of territory
        // before the menu is reloaded and the statistics are read again.
        Game.Run("scene 8", "click Text and sprites/Canvas/Pause menu/Start buttons/Play button", "wait 2.5",
            "key UpArrow", "wait 1", "key RightArrow", "wait 0.5", "key DownArrow", "wait 3", "scene 0", "click Canvas/Statistics button");
        Assert.Equal("1", Game.Run("text Canvas/Statistics/Cut off territory").Trim());
        Assert.True(int.Parse(Game.Run("text Canvas/Statistics/Total distance").Trim()) > 5);
        Game.NoExceptions();
    }
}
