// Each enemy class does what its script says. Some tests put an enemy or a spike in place
// first, then let the frames run the game's own collision code.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a level scene through Game, moves enemies, spikes or the ball into place, and
/// then lets frames pass so that the game's own movement and collision code decides the outcome.
/// </summary>
public class EnemyTests
{
    /// <summary>
    /// Game.Run adds a newline after each command's output, so the label text is trimmed before it
    /// is compared with strings such as "x 1".
    /// </summary>
    static string Lives() => Game.Run("text Text and sprites/Lifes").Trim();
    /// <summary>
    /// Only objects tagged Land whose name is exactly "Land" are counted, so other Land-tagged
    /// objects with different names are left out.
    /// </summary>
    static int Land() => GameObject.FindGameObjectsWithTag("Land").Count(t => t.name == "Land");

    [Fact]
    public void SeaEnemiesBounceInsideTheSeaAndKillTheBallOrItsMark()
    {
        Game.Start(8, () => PlayerPrefs.SetInt("Speed", 8));
        Game.Resume();
        // Samples are taken every half second for 40 rounds, about 20 s in all. Collecting at
        // least three different headings shows that the enemies turn at the borders instead of
        // keeping one diagonal.
        var dirs = new HashSet<global::Enemy.Vector>();
        for (int i = 0; i < 40; i++)
        {
            Game.Run("wait 0.5");
            foreach (GameObject e in GameObject.FindGameObjectsWithTag("Sea_enemy"))
            {
                Vector3 p = e.transform.position;
                // The limits lie 0.1 outside the grid edges at 3.5/36.5 and 3.5/26.5 used in
                // LandEnemiesMoveOnLandOnly, which leaves room for an enemy touching the border.
                Assert.True(p.x > 3.4f && p.x < 36.6f && p.z > 3.4f && p.z < 26.6f, e.name + " left the sea at " + p);
                dirs.Add(e.GetComponent<global::Enemy>().getDir());
            }
        }
        Assert.True(dirs.Count >= 3);

        // The same enemy is used for both kills. First it is dropped onto the mark the ball has
        // just drawn, and later onto the ball itself.
        GameObject enemy = GameObject.FindGameObjectsWithTag("Sea_enemy")[0];
        Game.Run("key UpArrow", "wait 0.4");
        // After 0.4 s going up from its start near x 20, the ball has left a mark behind it. A
        // point at z 4.5 near that column lies on the mark and not on the ball.
        enemy.transform.position = new Vector3(20.7f, 0.35f, 4.5f);
        Game.Run("wait 0.1");
        Assert.Equal("x 1", Lives());
        // A death through the mark also clears every Mark tile.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Mark"));
        // The 2.5 s lets the respawn finish and the shield run out, which LivesTests sees at about
        // 2.5 s. After that the ball heads into the sea again.
        Game.Run("wait 2.5", "key UpArrow", "wait 0.3");
        // The enemy is put 0.5 ahead of the ball on z and 0.07 higher, so it touches the ball
        // rather than the mark. One life down from "x 1" shows as "x 0".
        enemy.transform.position = Game.Ball + new Vector3(0, 0.07f, 0.5f);
        Game.Run("wait 0.1");
        Assert.Equal("x 0", Lives());
        Game.NoExceptions();
    }

    [Fact]
    public void ASeaEnemyReversesBothDirectionsInACorner()
    {
        Game.Start(15);
        Game.Resume();
        global::Enemy enemy = GameObject.FindGameObjectsWithTag("Sea_enemy")[0].GetComponent<global::Enemy>();
        global::Enemy.Vector dir = enemy.getDir();
        // The enemy is placed on the outermost tile centres in the corner it is heading into: x 4
        // when moving left, otherwise 36, and z 4 when moving down, otherwise 26. Within 0.3 s
        // both parts of the diagonal must flip. For example, DownLeft at (4, 4) must become
        // UpRight.
        bool left = dir == global::Enemy.Vector.UpLeft || dir == global::Enemy.Vector.DownLeft;
        bool down = dir == global::Enemy.Vector.DownLeft || dir == global::Enemy.Vector.DownRight;
        enemy.transform.position = new Vector3(left ? 4 : 36, 0.35f, down ? 4 : 26);
        Game.Run("wait 0.3");
        Assert.Equal(left ? (down ? global::Enemy.Vector.UpRight : global::Enemy.Vector.DownRight)
            : (down ? global::Enemy.Vector.UpLeft : global::Enemy.Vector.DownLeft), enemy.getDir());
        Game.NoExceptions();
    }

    /// <summary>
    /// Each sea kind, put against the ball from above (where the top edge of the ball's mark is
    /// below the enemy), turns back on the z axis.
    /// </summary>
    [Fact]
    public void EverySeaEnemyThatTouchesTheBallBouncesOffIt()
    {
        // Scenes 8, 10, 11 and 12 each contain one of the four sea kinds. Each scene starts from a
        // new profile with Speed set to 8.
        foreach (var (scene, name) in new[] { (8, "Sea enemy"), (10, "Spiked sea enemy"), (11, "Trap enemy"), (12, "Vanishing enemy") })
        {
            Game.Start(scene, () => PlayerPrefs.SetInt("Speed", 8));
            Game.Resume();
            global::Enemy enemy = Game.Get<global::Enemy>(name);
            // Every sea enemy is first moved to (33, 23), far from the ball's path, so that none
            // of them touches the ball before the placed one does.
            foreach (GameObject e in GameObject.FindGameObjectsWithTag("Sea_enemy")) e.transform.position = new Vector3(33, 0.35f, 23);
            Game.Run("key UpArrow", "wait 0.3");
            // The expression is the distance from the ball up to the next half-integer z. For z
            // 5.4 it gives floor(5.9) + 0.5 − 5.4 = 0.1, which is below 0.12, so the wait ends.
            // For z 5.0 it gives 0.5 and the wait goes on. The wait lasts at most 1 s, and a
            // timeout does not fail the test.
            Game.Frames(() => (float)System.Math.Floor(Game.Ball.z + 0.5f) + 0.5f - Game.Ball.z < 0.12f, 1);
            Vector3 before = enemy.getVect();
            enemy.transform.position = Game.Ball + new Vector3(0, 0.07f, 0.5f);
            Game.Run("wait 0.1");
            // A bounce off the ball must negate only z and leave x unchanged. The message reports
            // both vectors for whichever kind failed.
            Assert.True(enemy.getVect().x == before.x && enemy.getVect().z == -before.z, name + " went " + enemy.getVect() + " from " + before);
            Game.NoExceptions();
        }
    }

    [Fact]
    public void LandEnemiesMoveOnLandOnly()
    {
        Game.Start(9);
        Game.Resume();
        GameObject enemy = Game.Find("Land enemy");
        Vector3 start = enemy.transform.position;
        for (int i = 0; i < 20; i++)
        {
            Game.Run("wait 0.5");
            Vector3 p = enemy.transform.position;
            // The && short-circuits, so getPiece is only asked about points over the grid. Outside
            // that area the enemy is on the border, which counts as land.
            bool overGrid = p.x > 3.5f && p.x < 36.5f && p.z > 3.5f && p.z < 26.5f;
            Assert.False(overGrid && Game.Get<FieldManager>("Field Controller").getPiece(p.x, p.z).tag == "Field", "over the sea at " + p);
        }
        // Staying inside land would also pass if the enemy never moved, so the start position is
        // compared as well.
        Assert.NotEqual(start, enemy.transform.position);
        Game.NoExceptions();
    }

    /// <summary>
    /// Puts the enemy on the land tile of the level's starting shapes nearest the middle; tells how
    /// many land tiles it broke and whether it bounced within 0.3 s.
    /// </summary>
    static (int broken, bool bounced) BreakLand(int scene, string name)
    {
        Game.Start(scene);
        Game.Resume();
        // The count is taken after Resume and before the enemy is moved. Any drop in the count is
        // therefore set against the shapes the level started with.
        int before = Land();
        // The tile is chosen by Manhattan distance to (20, 15), the middle of the grid. First
        // throws if the level has no tile named "Land".
        GameObject tile = GameObject.FindGameObjectsWithTag("Land").Where(t => t.name == "Land")
            .OrderBy(t => Mathf.Abs(t.transform.position.x - 20) + Mathf.Abs(t.transform.position.z - 15)).First();
        global::Enemy enemy = Game.Get<global::Enemy>(name);
        // The height 0.35 is the same one used for sea enemies throughout these tests.
        enemy.transform.position = tile.transform.position + new Vector3(0, 0.35f, 0);
        global::Enemy.Vector dir = enemy.getDir();
        Game.Run("wait 0.3");
        Game.NoExceptions();
        // The number broken is the fall in the Land count over 0.3 s. Bounced means the diagonal
        // direction changed in that time.
        return (before - Land(), enemy.getDir() != dir);
    }

    [Fact]
    public void SpikedEnemiesBreakLandAndStrongOnesBreakThroughIt()
    {
        var spiked = BreakLand(10, "Spiked sea enemy");
        Assert.True(spiked.broken >= 1);
        // Scenes 13 and 14 both contain the strong kind. It must break land and keep its
        // direction, whereas the plain spiked kind in scene 10 only has to break land.
        foreach (int scene in new[] { 13, 14 })
        {
            var strong = BreakLand(scene, "Strong spiked sea enemy");
            Assert.True(strong.broken >= 1 && !strong.bounced, "scene " + scene);
        }
    }

    [Fact]
    public void TheTrapEnemyLaysSpikesThatKill()
    {
        Game.Start(11, () => PlayerPrefs.SetInt("Speed", 8));
        Game.Resume();
        // This waits up to 5 s of frames for the trap enemy's first spike. Indexing [0] then fails
        // if none was laid.
        Game.Frames(() => GameObject.FindGameObjectsWithTag("Spike").Length > 0, 5);
        GameObject spike = GameObject.FindGameObjectsWithTag("Spike")[0];
        Assert.StartsWith("New spike", spike.name);
        Game.Run("key UpArrow", "wait 0.2");
        // The spike is put on the ball's column just ahead of it, 0.8 along z and at y −0.4. The
        // lives label then drops to "x 1".
        spike.transform.position = new Vector3(20, -0.4f, Game.Ball.z + 0.8f);
        Game.Run("wait 0.2");
        Assert.Equal("x 1", Lives());
        Game.NoExceptions();
    }

    [Fact]
    public void TheVanishingEnemyFadesAndReappears()
    {
        Game.Start(12);
        Game.Resume();
        Animator anim = Game.Find("Vanishing enemy").GetComponent<Animator>();
        // Frames stops silently at its limit, so the states are asserted afterwards. This allows
        // up to 20 s for the fade to start and then up to 30 s more for the enemy to reappear.
        Game.Frames(() => anim.state == "vanishing", 20);
        Assert.Equal("vanishing", anim.state);
        Game.Frames(() => anim.state == "appearing", 30);
        Assert.Equal("appearing", anim.state);
        Game.NoExceptions();
    }
}
