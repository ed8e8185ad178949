// A level from start to victory, through the host's scenes as a player plays it.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level is won through Game.CutBesideEnemies, and the test then checks what the win writes to
/// stored values and shows on screen.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// The progress label starts with the percentage, so the text before the first '%' is parsed as
    /// an int.
    /// </summary>
    static int Progress() => int.Parse(Game.Run("text Text and sprites/Progress").Split('%')[0]);

    /// <summary>
    /// These stored values are set before the scene loads. Nine lives keep repeated cuts from
    /// ending in game over before the level is won.
    /// </summary>
    internal static void FastBall()
    {
        PlayerPrefs.SetInt("Tutorial joystick", 1);
        PlayerPrefs.SetInt("Speed", 8);
        PlayerPrefs.SetInt("Lifes", 9);
    }

    /// <summary>
    /// The cuts stop once the win-or-lose panel is active, or after 40 cuts. Callers check the
    /// panel afterwards.
    /// </summary>
    internal static void WinByCuts() => Game.CutBesideEnemies(() => Game.Find("Text and sprites/Win or lose").activeSelf);

    /// <summary>
    /// The index is the star number, and slot 0 holds 0. Take(stars + 1) therefore sums the pay for
    /// stars 1 up to stars. For example, 2 stars gives 0 + 60 + 80 = 140.
    /// </summary>
    static readonly int[] starCoinsOfLevel2 = { 0, 60, 80, 100 };

    static int Coins() => int.Parse(XonixCoins.getCoins());

    [Fact]
    public void VictoryAt80PercentSavesTheLevelPaysNewStarsUnlocksSkinsAndOpensTheNextLevel()
    {
        // Levels 1, 3 and 4 already hold three stars each on this profile, in addition to the
        // level 2 win.
        Game.Start(7, () =>
        {
            FastBall();
            PlayerPrefs.SetInt("StarsOfLevel1", 3);
            PlayerPrefs.SetInt("StarsOfLevel3", 3);
            PlayerPrefs.SetInt("StarsOfLevel4", 3);
        });
        Game.Resume();
        WinByCuts();
        Assert.True(Game.Find("Text and sprites/Win or lose").activeSelf, Game.Run("show"));
        Assert.True(Progress() >= 80);
        Assert.Equal("VICTORY!!!", Game.Run("text Text and sprites/Win or lose/Title").Trim());
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsComplete"));
        int stars = PlayerPrefs.GetInt("StarsOfLevel2");
        Assert.InRange(stars, 1, 3);
        // The expected coins are the starting 250 plus the pay for each star earned.
        Assert.Equal(250 + starCoinsOfLevel2.Take(stars + 1).Sum(), Coins());
        Assert.Equal(2, PlayerPrefs.GetInt("Unlocked ball"));
        Assert.True(Game.Find("Text and sprites/Win or lose/Menu button/Ball unlocked").activeSelf);
        // The first star is checked only after 1.5 s, once the win panel has had time to show it.
        Game.Run("wait 1.5");
        Assert.True(Game.Find("Text and sprites/Win or lose/Stars/First star/Star").activeSelf);

        // Played again: only stars above the best so far are paid.
        int coins = Coins();
        Game.Run("click Text and sprites/Win or lose/Restart button", "wait 0.5");
        Game.Resume();
        WinByCuts();
        int again = PlayerPrefs.GetInt("StarsOfLevel2");
        // Only stars above the previous best are paid. With 1 star before and 3 now,
        // Skip(2).Take(2) gives 80 + 100 = 180. If the replay earns no more stars than before,
        // Take(0) adds nothing.
        Assert.Equal(coins + starCoinsOfLevel2.Skip(stars + 1).Take(System.Math.Max(0, again - stars)).Sum(), Coins());

        Game.Run("click Text and sprites/Win or lose/Next level button", "wait 0.5");
        // The next level after level 2 (scene 7) is scene 8.
        Assert.Equal(8, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Game.NoExceptions();
    }
}

/// <summary>
/// Deaths are caused with Game.RunIntoOwnMark. The tests then follow lives, respawn, the shield and
/// the last-chance window.
/// </summary>
public class LivesTests
{
    static string Lives() => Game.Run("text Text and sprites/Lifes").Trim();

    [Fact]
    public void ADeathCostsALifeAndRespawnsTheBallShieldedThenTheLastChanceVideoGivesOneMore()
    {
        // Two lives means the first death only costs a life, and the second opens the last-chance
        // window.
        Game.Start(7, () => { PlayerPrefs.SetInt("Tutorial joystick", 1); PlayerPrefs.SetInt("Speed", 8); PlayerPrefs.SetInt("Lifes", 2); });
        Game.Resume();
        Game.RunIntoOwnMark();
        Game.Run("wait 0.5");
        Assert.Equal("x 1", Lives());
        Assert.Empty(GameObject.FindGameObjectsWithTag("Mark"));
        // The ball respawns near (20, 2) with its shield on, and the shield is gone 2 s later.
        Assert.True(Mathf.Abs(Game.Ball.x - 20) < 0.5f && Mathf.Abs(Game.Ball.z - 2) < 0.5f, "" + Game.Ball);
        Assert.True(Game.Find("Player/Shield").activeSelf);
        Game.Run("wait 2");
        Assert.False(Game.Find("Player/Shield").activeSelf);

        Game.RunIntoOwnMark();
        Assert.True(Game.Find("Text and sprites/Canvas/Last chance window").activeSelf);
        // With no lives left, the last-chance window stops time by setting timeScale to 0 until
        // the player chooses.
        Assert.Equal(0f, Time.timeScale);
        // The log is read just before the click, so the next read can be checked for the
        // rewarded-video entry the click produces.
        Game.Run("log", "click Text and sprites/Canvas/Last chance window/Play button");
        Assert.Contains("ad rewardedVideo", Game.Run("log"));
        Assert.False(Game.Find("Text and sprites/Canvas/Last chance window").activeSelf);
        Game.Run("wait 2.5");
        // The video gives back one life, and time runs again after the countdown.
        Assert.Equal("x 1", Lives());
        Assert.Equal(1f, Time.timeScale);

        Game.Run("wait 2");
        // A third death, after the last chance has been used, goes straight to the game-over
        // panel.
        Game.RunIntoOwnMark();
        Assert.True(Game.Find("Text and sprites/Win or lose").activeSelf);
        Assert.Equal("Game over", Game.Run("text Text and sprites/Win or lose/Title").Trim());
        Game.NoExceptions();
    }

    [Fact]
    public void WithoutAnAdTheLastChanceButtonIsDisabledAndTheCountdownEndsTheGame()
    {
        // ADS set to "off" with a single life sends the first death to the last-chance window
        // without a playable ad.
        Game.Start(7, () => { PlayerPrefs.SetInt("Tutorial joystick", 1); PlayerPrefs.SetInt("Speed", 8); PlayerPrefs.SetInt("Lifes", 1); }, ("ADS", "off"));
        Game.Resume();
        Game.RunIntoOwnMark();
        // The host's click command reports a disabled button as "not clickable" instead of
        // pressing it.
        Assert.Equal("not clickable Text and sprites/Canvas/Last chance window/Play button",
            Game.Run("click Text and sprites/Canvas/Last chance window/Play button").Trim());
        // Without a choice, the window's countdown ends within 5.5 s and shows game over.
        Game.Run("wait 5.5");
        Assert.False(Game.Find("Text and sprites/Canvas/Last chance window").activeSelf);
        Assert.Equal("Game over", Game.Run("text Text and sprites/Win or lose/Title").Trim());
        Game.NoExceptions();
    }
}
