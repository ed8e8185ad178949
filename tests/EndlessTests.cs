// Endless mode's score and coins, rounds at 70%, and the game over with its record.
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests
{
    static ScoreManager Score => Game.Get<ScoreManager>("Field Controller");
    static int Land() => GameObject.FindGameObjectsWithTag("Land").Count(t => t.name == "Land");

    /// <summary>A thin strip at the edge away from the sea enemy.</summary>
    static void SmallCut() => Game.Cut(GameObject.FindGameObjectsWithTag("Sea_enemy")[0].transform.position.x > 10 ? 6 : 34);

    static void Profile()
    {
        PlayerPrefs.SetInt("Speed", 8);
        PlayerPrefs.SetInt("Lifes", 9);
    }

    [Fact]
    public void CapturedLandScoresTenATileTimesTheMultiplierAndPaysCoinsPerThousandPoints()
    {
        Game.Start(1, Profile);
        Game.Resume();
        // Cuts are retried up to 20 times until some land exists.
        for (int i = 0; i < 20 && Land() == 0; i++) SmallCut();
        int tiles = Land();
        // At multiplier 1, each tile scores 10, so 37 tiles give 370.
        Assert.Equal(10 * tiles, Score.getScore());
        Assert.Equal("Score: " + ScoreManager.numToString(10 * tiles) + " (x1)", Game.Run("text Text and sprites/Score").Trim());
        // The score is stored split between the "Best score 1" and "K1" keys, whose sum must equal
        // it.
        Assert.Equal(Score.getScore(), PlayerPrefs.GetInt("Best score 1") + PlayerPrefs.GetInt("K1"));
        // Each cut is made 2 from the ball, toward the middle, until the score reaches 1000 or 30
        // tries pass.
        for (int i = 0; i < 30 && Score.getScore() < 1000; i++) Game.Cut(Game.Ball.x < 20 ? Game.Ball.x + 2 : Game.Ball.x - 2);
        // Coins are 250 plus one per full 1000 points, so 2345 points give 252.
        Assert.Equal(250 + Score.getScore() / 1000, int.Parse(XonixCoins.getCoins()));
        Game.Run("key Escape");
        Assert.Equal("Current score: " + ScoreManager.numToString(Score.getScore()), Game.Run("text Text and sprites/Canvas/Pause menu/Current score").Trim());
        Game.NoExceptions();
    }

    [Fact]
    public void At70PercentTheFieldClearsTheTimeBonusIsAddedAndTheMultiplierAndEnemiesSpeedUp()
    {
        Game.Start(1, Profile);
        Game.Resume();
        Enemy enemy = GameObject.FindGameObjectsWithTag("Sea_enemy")[0].GetComponent<Enemy>();
        Game.CutBesideEnemies(() => Score.getMultiplier() != 1f);
        // Reaching 70% raises the multiplier from 1 to 1.1 and enemy speed from 3 to 3 * 1.05 =
        // 3.15.
        Assert.Equal(1.1f, Score.getMultiplier());
        Assert.StartsWith("+ ", Game.Run("text Text and sprites/Time bonus"));
        Assert.Contains("(time bonus)", Game.Run("text Text and sprites/Time bonus"));
        Assert.Equal(3 * 1.05f, enemy.getSpeed(), 3);
        Game.Run("wait 1");
        Assert.Equal(0, Land());
        Assert.Equal("0% / 70%", Game.Run("text Text and sprites/Progress").Trim());
        Game.NoExceptions();
    }

    internal static void LoseEveryLife()
    {
        // At most 25 attempts: Escape declines the last chance window, otherwise the ball runs
        // into its own trail, with 2.5 seconds between tries.
        for (int i = 0; i < 25 && !Game.Find("Text and sprites/Win or lose").activeSelf; i++)
        {
            if (Game.Find("Text and sprites/Canvas/Last chance window").activeSelf) Game.Run("key Escape");
            else Game.RunIntoOwnMark();
            Game.Run("wait 2.5");
        }
    }

    [Fact]
    public void LosingEveryLifeEndsTheGameWithANewRecordOrTryAgain()
    {
        Game.Start(1, () => { PlayerPrefs.SetInt("Speed", 8); PlayerPrefs.SetInt("Lifes", 2); });
        Game.Resume();
        for (int i = 0; i < 20 && Score.getScore() == 0; i++) SmallCut();
        LoseEveryLife();
        Assert.Equal("New record!!!", Game.Run("text Text and sprites/Win or lose/Title").Trim());
        Assert.True(Score.getBestScore() > 0);
        Assert.Equal("Your score:\n" + ScoreManager.numToString(Score.getBestScore()), Game.Run("text Text and sprites/Win or lose/Total score").Trim());

        Game.Run("click Text and sprites/Win or lose/Restart button", "wait 0.2");
        Game.Resume();
        LoseEveryLife();
        Assert.Equal("Try again!", Game.Run("text Text and sprites/Win or lose/Title").Trim());
        // The score line is compared only when this run scored below the best.
        if (Score.getScore() < Score.getBestScore())
            Assert.Equal("Your score:\n" + ScoreManager.numToString(Score.getScore()), Game.Run("text Text and sprites/Win or lose/Total score").Trim());
        Game.NoExceptions();
    }
}
