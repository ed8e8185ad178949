// Stored figures are kept encoded and grow with play; the camera and menu fit the screen;
// one music player lives across scenes; enemies' balls spin; the ball wears the chosen skin.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests check values across the whole game: stored statistics, screen-dependent layout, the
/// music player and how the ball looks.
/// </summary>
public class GlobalTests
{
    /// <summary>
    /// Statistics are stored as strings encoded with Encryption.key. They are decoded with the same
    /// key before parsing.
    /// </summary>
    static int Stored(string key) => int.Parse(Encryption.Decode(PlayerPrefs.GetString(key), Encryption.key));

    [Fact]
    public void StatisticsAreStoredEncodedAndGrowAsTheGameIsPlayed()
    {
        // With 3 lives, one death still leaves play running, so the following cut can add distance
        // and cut-off territory.
        Game.Start(7, () => { LevelTests.FastBall(); PlayerPrefs.SetInt("Lifes", 3); });
        Game.Resume();
        Game.RunIntoOwnMark();
        Game.Run("wait 2.5");
        Game.Cut(5);
        foreach (string key in new[] { "S distance", "S cut off", "S lost lifes" })
        {
            // If a stored value parsed as a plain int, it would have been saved unencoded.
            Assert.False(int.TryParse(PlayerPrefs.GetString(key), out _), key + " is stored plain");
            Assert.True(Stored(key) >= 1, key);
        }
        Assert.True(Stored("S distance") > 20);
        XonixCoins.incCoins(5);
        // A new profile starts with 250 coins, the value MenuTests also sees, so adding 5 gives
        // 255. The total-coins statistic includes those starting coins too.
        Assert.Equal(255, Stored("Xonix coins"));
        Assert.Equal(255, Stored("S total coins"));
        Game.NoExceptions();
    }

    [Theory]
    [InlineData("1440x1080", 65.67f, 280f)]
    [InlineData("2560x1080", 52f, 186.67f)]
    public void TheCameraAndMenuSizesFollowTheScreensAspectRatio(string screen, float fieldOfView, float upgradesButtonSize)
    {
        Game.Start(0, ("SCREEN", screen));
        // The expected field of view and button width differ between a 4:3 and a 21:9 screen. Both
        // are compared to one decimal place.
        Assert.Equal(fieldOfView, Game.Get<Camera>("Main Camera").fieldOfView, 1);
        Assert.Equal(upgradesButtonSize, Game.Get<RectTransform>("Canvas/Upgrades button").sizeDelta.x, 1);
        if (screen == "2560x1080") Assert.Equal(50, Game.Get<UnityEngine.UI.Text>("Canvas/Levels button/Text").fontSize);
        Game.NoExceptions();
    }

    [Fact]
    public void OneMusicPlayerLivesAcrossLevelsEnemyBallsSpinAndTheBallWearsTheChosenSkin()
    {
        Game.Start(8, () => PlayerPrefs.SetInt("Choosen ball", 3));
        // After a trip to scene 9 and back, exactly one object named "Music player" or "Music"
        // must exist, showing that the first one was kept instead of duplicated.
        Game.Run("scene 9", "scene 8");
        Assert.Single(Engine.Objects, o => o.name == "Music player" || o.name == "Music");
        Assert.Equal("skin 3", Game.Get<MeshRenderer>("Player").material.name);
        Game.Resume();
        Transform ball = GameObject.FindGameObjectsWithTag("Sea_enemy")[0].transform.Find("Material");
        Quaternion before = ball.rotation;
        Game.Run("wait 0.5");
        Assert.NotEqual(before, ball.rotation);
        // One physics step in open sea turns the ball by the arc it rolls: diagonal speed over the
        // circumference, in degrees.
        global::Enemy enemy = ball.parent.GetComponent<global::Enemy>();
        // (10, 20) is open sea, so the single step cannot hit a wall and change direction.
        enemy.transform.position = new Vector3(10, 0.35f, 20);
        before = ball.rotation;
        Engine.Frame(0.02f);
        // The rotation between the two frames is converted to an angle of 2·acos(|w|) in degrees.
        // Min(1, …) guards acos against a |w| rounded slightly above 1.
        double turned = 2 * System.Math.Acos(System.Math.Min(1, System.Math.Abs((Quaternion.Inverse(before) * ball.rotation).w))) * 180 / System.Math.PI;
        // The diagonal speed is speed·√2, the circumference is localScale.x·3.14, and the step is
        // 0.02 s. For example, speed 5 at scale 1 gives 7.07 / 3.14 · 360 · 0.02 ≈ 16.2°.
        Assert.Equal(enemy.getSpeed() * System.Math.Sqrt(2) / (enemy.transform.localScale.x * 3.14) * 360 * 0.02, turned, 1);
        // Returning to the menu scene removes the music player.
        Game.Run("scene 0");
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Music player");
        Game.NoExceptions();
    }
}
