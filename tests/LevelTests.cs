// A level from start to victory, through the host's scenes as a player plays it.
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    static int Progress() => int.Parse(Game.Run("text Text and sprites/Progress").Split('%')[0]);

    static void FastBall()
    {
        PlayerPrefs.SetInt("Tutorial joystick", 1);
        PlayerPrefs.SetInt("Speed", 8);
        PlayerPrefs.SetInt("Lifes", 9);
    }

    /// <summary>Cuts the sea beside the enemies, on the side with more sea, until the level is won.</summary>
    static void WinByCuts()
    {
        for (int i = 0; i < 40 && !Game.Find("Text and sprites/Win or lose").activeSelf; i++)
        {
            var sea = GameObject.FindGameObjectsWithTag("Field").Select(t => t.transform.position.x).ToList();
            var enemies = GameObject.FindGameObjectsWithTag("Sea_enemy").Select(e => e.transform.position.x).ToList();
            float left = enemies.Min() - 2.5f, right = enemies.Max() + 2.5f;
            Game.Cut(sea.Count(x => x > right) >= sea.Count(x => x < left) ? Mathf.Round(right) : Mathf.Round(left));
        }
    }

    static readonly int[] starCoinsOfLevel2 = { 0, 60, 80, 100 };

    static int Coins() => int.Parse(XonixCoins.getCoins());

    [Fact]
    public void VictoryAt80PercentSavesTheLevelPaysNewStarsUnlocksSkinsAndOpensTheNextLevel()
    {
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
        Assert.Equal(250 + starCoinsOfLevel2.Take(stars + 1).Sum(), Coins());
        Assert.Equal(2, PlayerPrefs.GetInt("Unlocked ball"));
        Assert.True(Game.Find("Text and sprites/Win or lose/Menu button/Ball unlocked").activeSelf);
        Game.Run("wait 1.5");
        Assert.True(Game.Find("Text and sprites/Win or lose/Stars/First star/Star").activeSelf);

        // Played again: only stars above the best so far are paid.
        int coins = Coins();
        Game.Run("click Text and sprites/Win or lose/Restart button", "wait 0.5");
        Game.Resume();
        WinByCuts();
        int again = PlayerPrefs.GetInt("StarsOfLevel2");
        Assert.Equal(coins + starCoinsOfLevel2.Skip(stars + 1).Take(System.Math.Max(0, again - stars)).Sum(), Coins());

        Game.Run("click Text and sprites/Win or lose/Next level button", "wait 0.5");
        Assert.Equal(8, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Game.NoExceptions();
    }
}
