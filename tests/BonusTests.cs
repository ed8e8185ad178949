// Captures drop bonuses by luck; life, slowing and acceleration apply with the upgrade rates,
// show their timers and end on time; an enemy destroys a bonus it touches.
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusTests
{
    /// <summary>
    /// The bonus templates life, slowing and acceleration are taken from the object named "Bonus
    /// Generator", so these tests spawn the same prefabs the game drops.
    /// </summary>
    static GenerateBonus Generator => Game.Get<GenerateBonus>("Bonus Generator");

    /// <summary>Drops a bonus as GenerateBonus does, on the ball's path along the bottom border, and picks it up.</summary>
    static float PickUp(GameObject template)
    {
        // The bonus starts 4 right of the ball, high above the field at z 2, and the wait ends
        // once it has fallen below y 1, with 5 as the limit.
        GameObject bonus = Object.Instantiate(template, new Vector3(Game.Ball.x + 4, 25f, 2), Quaternion.Euler(90f, 0f, 0f));
        Game.Frames(() => bonus.transform.position.y < 1, 5);
        string picked = PlayerPrefs.GetString("S bonuses pick up");
        Game.Run("key RightArrow");
        // A pickup is detected by the stored, encoded pickup counter changing after the ball moves
        // right into the bonus.
        Game.Frames(() => PlayerPrefs.GetString("S bonuses pick up") != picked, 3);
        // The pickup time is returned so callers can measure how long an effect lasts.
        float at = Time.time;
        Game.Run("key Space");
        return at;
    }

    static float Ends(string timer)
    {
        // Waits until the named timer text goes blank and reports that moment, which marks the
        // effect's end.
        Game.Frames(() => Game.Run("text Text and sprites/Timer (" + timer + ")").Trim() == "", 12);
        return Time.time;
    }

    [Fact]
    public void ABigCaptureDropsABonusByLuck()
    {
        Game.Start(7, () => { PlayerPrefs.SetInt("Tutorial joystick", 1); PlayerPrefs.SetInt("Speed", 8); PlayerPrefs.SetInt("Luck", 5); });
        Game.Resume();
        Game.Run("key RightArrow");
        Game.Frames(() => Game.Ball.x >= 25.9f, 3);
        GameObject.FindGameObjectsWithTag("Sea_enemy")[0].transform.position = new Vector3(35.5f, 0.35f, 15);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bonus"));
        Game.Run("key UpArrow");
        Game.Frames(() => Game.Ball.z > 26.8f, 4);
        // With luck 5 the chance is 30 + (gain - 10) * 1.5, over 99 for a gain of more than 56%.
        Assert.InRange(Game.Get<Display>("Text and sprites").getProgress(), 66, 79);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Bonus"));
        Game.NoExceptions();
    }

    [Fact]
    public void EachBonusAppliesItsEffectWithTheUpgradeRateAndEndsOnTime()
    {
        Game.Start(8, () => { PlayerPrefs.SetInt("Lifes", 2); PlayerPrefs.SetInt("Slow rate", 3); PlayerPrefs.SetInt("Accel rate", 5); });
        Game.Resume();
        PickUp(Generator.life);
        // The profile starts with 2 lives, so one life bonus shows x 3.
        Assert.Equal("x 3", Game.Run("text Text and sprites/Lifes").Trim());
        // Decoded with Encryption.key, the pickup counter reads 1 after the first bonus.
        Assert.Equal("1", Encryption.Decode(PlayerPrefs.GetString("S bonuses pick up"), Encryption.key));

        float slowed = PickUp(Generator.slowing);
        var enemies = GameObject.FindGameObjectsWithTag("Sea_enemy").Select(e => e.GetComponent<Enemy>()).ToList();
        // With Slow rate 3, each enemy's speed drops from 3 to 3 / 2 = 1.5, and it returns to 3
        // when the effect ends.
        Assert.All(enemies, e => Assert.Equal(3 / 2f, e.getSpeed(), 3));
        Assert.True(Game.Find("Text and sprites/Slowing").activeSelf);
        Assert.Equal("10", Game.Run("text Text and sprites/Timer (slowing)").Trim());

        float accelerated = PickUp(Generator.acceleration);
        // With Accel rate 5, the player's speed of 4 becomes 4 * 1.7 = 6.8.
        Assert.Equal(4 * 1.7f, Game.Get<PlayerController>("Player").speed, 3);
        Assert.Equal("10", Game.Run("text Text and sprites/Timer (acceleration)").Trim());
        // Both timers start at 10, and each effect must end within half a second of 10 seconds
        // after its pickup.
        Assert.InRange(Ends("slowing") - slowed, 9.5f, 10.5f);
        Assert.All(enemies, e => Assert.Equal(3f, e.getSpeed(), 3));
        Assert.False(Game.Find("Text and sprites/Slowing").activeSelf);
        Assert.Equal("", Game.Run("text Text and sprites/Timer (slowing)").Trim());
        Assert.InRange(Ends("acceleration") - accelerated, 9.5f, 10.5f);
        Assert.Equal(4f, Game.Get<PlayerController>("Player").speed, 3);
        Assert.False(Game.Find("Text and sprites/Acceleration").activeSelf);
        Game.NoExceptions();
    }

    [Fact]
    public void AnEnemyDestroysABonusItTouches()
    {
        Game.Start(8);
        Game.Resume();
        GameObject enemy = GameObject.FindGameObjectsWithTag("Sea_enemy")[0];
        GameObject bonus = Object.Instantiate(Generator.life, enemy.transform.position, Quaternion.Euler(90f, 0f, 0f));
        Game.Run("wait 0.1");
        // Unity's == makes a destroyed object compare equal to null, so this checks that the enemy
        // removed the bonus.
        Assert.True(bonus == null);
        // The life was never picked up, so the count stays at x 2.
        Assert.Equal("x 2", Game.Run("text Text and sprites/Lifes").Trim());
        Game.NoExceptions();
    }
}
