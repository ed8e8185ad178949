// Each kind of scene loads through the host's builders and plays a little with no exception.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests only require that scenes load and run through the host's commands, apart from a few
/// position and scene checks.
/// </summary>
public class HostTests
{
    [Fact]
    public void MenuOpensAndTheFirstLevelLoadsFromIt()
    {
        Game.Start(0);
        // The 1 s waits let each panel slide finish before the next click lands on it.
        Game.Run("wait 1", "click Canvas/Levels button", "wait 1", "click Canvas/Levels/Grid/Level 1", "wait 1");
        // Build index 6 is Level 1, matching the scene − 5 numbering used in the level loop below.
        Assert.Equal(6, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Level 1", Game.Run("text Text and sprites/Level").Trim());
        Game.NoExceptions();
    }

    [Fact]
    public void ALevelStartsPausedAndTheBallMovesAfterTheCountdown()
    {
        Game.Start(8);
        Vector3 start = Game.Find("Player").transform.position;
        // Before Play is pressed, an arrow key does not move the ball at all, because the level
        // opens paused.
        Game.Run("key UpArrow", "wait 1");
        Assert.Equal(start, Game.Find("Player").transform.position);
        Game.Run("click Text and sprites/Canvas/Pause menu/Start buttons/Play button", "wait 2.5", "key UpArrow", "wait 1");
        Assert.True(Game.Find("Player").transform.position.z > start.z + 3);
        Assert.Contains("+", Game.Run("show"));
        Game.NoExceptions();
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(7)]
    [InlineData(45)]
    public void SceneRunsFiveSecondsWithoutAnException(int scene)
    {
        Game.Start(scene);
        Game.Run("wait 1");
        // Scene 0 is the menu and has no pause menu, so only level scenes are started with Play.
        if (scene > 0) Game.Run("click Text and sprites/Canvas/Pause menu/Start buttons/Play button");
        Game.Run("wait 4");
        Game.NoExceptions();
    }

    [Fact]
    public void EveryLevelStartsEachSeaEnemyOnItsOwnSeaCell()
    {
        // Scenes 6 through 45 are levels 1 to 40.
        for (int scene = 6; scene <= 45; scene++)
        {
            Game.Start(scene);
            var cells = GameObject.FindGameObjectsWithTag("Sea_enemy").Select(e => e.transform.position).ToList();
            // Positions are rounded to whole tiles. If two enemies shared a cell, the distinct
            // count would fall below the total.
            Assert.Equal(cells.Count, cells.Select(p => (Mathf.Round(p.x), Mathf.Round(p.z))).Distinct().Count());
            foreach (Vector3 p in cells)
                Assert.True(Game.Get<FieldManager>("Field Controller").getPiece(p.x, p.z).tag == "Field", "level " + (scene - 5) + ": " + p);
        }
        Game.NoExceptions();
    }
}
