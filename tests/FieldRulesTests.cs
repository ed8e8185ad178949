// Rules under the levels: world to grid, the capture fill, checkForHoles, star coins, Timer.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests call FieldManager, XonixCoins and Timer directly instead of going through player
/// input.
/// </summary>
public class FieldRulesTests
{
    /// <summary>
    /// The field is looked up on every use because each Game.Start loads a new scene with a new
    /// Field Controller.
    /// </summary>
    static FieldManager Field => Game.Get<FieldManager>("Field Controller");

    [Fact]
    public void WorldPointsMapToTheTileUnderThem()
    {
        Game.Start(6);
        // The points tested are the outer corner at (3.5, 26.5), points 0.01 inside the opposite
        // corner and inside the first tile's far corner, and the centre. A tile counts as correct
        // when its centre is no more than half a tile away on each axis.
        foreach (var (x, z) in new[] { (3.5f, 26.5f), (36.49f, 3.51f), (20f, 15f), (4.49f, 25.51f) })
        {
            Vector3 tile = Field.getPiece(x, z).transform.position;
            Assert.True(Mathf.Abs(tile.x - x) <= 0.5f && Mathf.Abs(tile.z - z) <= 0.5f, $"({x}, {z}) gave {tile}");
        }
        Game.NoExceptions();
    }

    /// <summary>Marks column col from top to bottom, as the ball does, with the enemy at x.</summary>
    static int[] CaptureWithWall(int col, float enemyX)
    {
        Game.Start(6, () => PlayerPrefs.SetInt("Tutorial swipe", 1));
        GameObject enemy = GameObject.FindGameObjectsWithTag("Sea_enemy")[0];
        enemy.transform.position = new Vector3(enemyX, 0.35f, 15);
        // Row 0 maps to z 26 and row 22 to z 4, so all 23 tiles of the column at x 4 + col are
        // marked before checkField runs once.
        for (int row = 0; row < 23; row++) Field.getPiece(4 + col, 26 - row).checkPiece();
        Field.checkField();
        int[] land = new int[33];
        foreach (GameObject t in GameObject.FindGameObjectsWithTag("Land").Where(t => t.GetComponent<FieldPiece>() != null))
            land[Mathf.FloorToInt(t.transform.position.x - 3.5f)]++;
        return land;
    }

    [Fact]
    public void ClosingAWallTurnsTheSideWithoutAnEnemyToLandAndKeepsTheOtherSea()
    {
        // Column 10 is the wall at x 14. With the enemy at x 30, slots 0 through 10, wall
        // included, fill all 23 rows, and the right side stays sea. With the enemy at x 6, the
        // wall and everything right of it become land.
        int[] left = CaptureWithWall(10, 30);
        Assert.All(left.Take(11), n => Assert.Equal(23, n));
        Assert.All(left.Skip(11), n => Assert.Equal(0, n));
        int[] right = CaptureWithWall(10, 6);
        Assert.All(right.Take(10), n => Assert.Equal(0, n));
        Assert.All(right.Skip(10), n => Assert.Equal(23, n));
        Game.NoExceptions();
    }

    [Fact]
    public void AJumpOfSeveralTilesFillsTheTilesBetween()
    {
        Game.Start(6);
        // The tile at (10, 15) is turned to land first, so the jump from (5, 15) ends on land. The
        // four tiles passed over, x 6 to 9, become Land.
        Field.getPiece(10, 15).turnToLandOnStart();
        Field.checkForHoles(5, 15, 10, 15);
        Assert.All(new[] { 6f, 7f, 8f, 9f }, x => Assert.Equal("Land", Field.getPiece(x, 15).tag));
        // A jump that ends at z 14.8 inside the sea marks the tiles passed over, z 19 down to 16,
        // and leaves the starting tile as Field.
        Field.checkForHoles(12, 20, 12, 14.8f);
        Assert.All(new[] { 19f, 18f, 17f, 16f }, z => Assert.Equal("Mark", Field.getPiece(12, z).tag));
        Assert.Equal("Field", Field.getPiece(12, 20).tag);
        Game.NoExceptions();
    }

    [Fact]
    public void StarsPayMoreOnLaterLevelsUpToLevel35()
    {
        // Star pay is checked at levels 1, 5 and 6 and at the top of the range. Levels 35 and 40
        // give the same 250 for a third star, so the pay stops rising at 35.
        Assert.Equal("60", XonixCoins.addCoinsForStarOfLevel(1, 1));
        Assert.Equal("80", XonixCoins.addCoinsForStarOfLevel(5, 2));
        Assert.Equal("125", XonixCoins.addCoinsForStarOfLevel(6, 3));
        Assert.Equal("250", XonixCoins.addCoinsForStarOfLevel(35, 3));
        Assert.Equal("250", XonixCoins.addCoinsForStarOfLevel(40, 3));
    }

    [Fact]
    public void APowerUpPickedUpAgainExtendsTheRunningOne()
    {
        Game.Start(8);
        Game.Resume();
        Timer timer = Game.Get<Timer>("Text and sprites/Timer (slowing)");
        // A bare GameObject named like a spawned bonus clone is passed in as the picked-up item.
        GameObject bonus = new GameObject("Slowing enemies(Clone)");
        timer.timerOn(10, 0, bonus);
        Game.Run("wait 0.1");
        Assert.Equal(10, timer.getTime());
        Game.Run("wait 4");
        // About 4.1 s after a 10 s start, a second pickup of 5 s reads 11 rather than 5. The new
        // time is added to what remains instead of restarting the timer, and the timer stays
        // active.
        timer.timerOn(5, -1, bonus);
        Game.Run("wait 0.1");
        Assert.Equal(11, timer.getTime());
        Assert.True(timer.isActive());
        Game.NoExceptions();
    }
}
