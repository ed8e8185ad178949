// The level's starting shapes, a capture with the keyboard, the joystick and swipes.
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlTests
{
    /// <summary>
    /// Only tiles named exactly "Land" are counted, leaving out other objects with the Land tag.
    /// </summary>
    static int LandTiles() => GameObject.FindGameObjectsWithTag("Land").Count(t => t.name == "Land");

    [Fact]
    public void StartingShapesAreLandAndClosingAShapeTurnsTheCutOffSeaToLand()
    {
        Game.Start(8, () => PlayerPrefs.SetInt("Speed", 8));
        int start = LandTiles();
        Assert.True(start > 0);
        // Progress is the integer percent of 759 tiles: 152 tiles gives 15200 / 759 = 20, shown as
        // "20% / 80%".
        Assert.Equal(100 * start / 759 + "% / 80%", Game.Run("text Text and sprites/Progress").Trim());
        Game.Resume();
        Game.Run("key UpArrow", "wait 0.6");
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Mark"));
        Assert.Contains("+", Game.Run("show"));
        // Up, right and then down closes a shape, after which the trail marks are gone and the
        // cut-off sea has become land.
        Game.Run("key RightArrow", "wait 0.4", "key DownArrow", "wait 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Mark"));
        Assert.True(LandTiles() > start + 10);
        Assert.Equal(100 * LandTiles() / 759 + "% / 80%", Game.Run("text Text and sprites/Progress").Trim());
        Game.NoExceptions();
    }

    [Fact]
    public void TheJoystickSteersTheBall()
    {
        Game.Start(8, () => PlayerPrefs.SetString("ControlType", "Joystick"));
        Game.Resume();
        Assert.True(Game.Find("Camera/Joystick").activeInHierarchy);
        Vector2 stick = Game.ScreenPoint(Game.Find("Camera/Joystick/stick").transform.position);
        float z = Game.Ball.z;
        // Pressing on the stick and dragging it 60 pixels higher while held steers the ball up for
        // a second.
        Game.Run($"mouse {stick.x} {stick.y} down", $"mouse {stick.x} {stick.y + 60} down", "wait 1");
        Assert.Equal("Up", Game.Get<JoystickController>("Camera").getDirection());
        Assert.True(Game.Ball.z > z + 3);
        Game.Run($"mouse {stick.x} {stick.y + 60} up", "wait 0.1");
        Assert.Equal("Stay", Game.Get<JoystickController>("Camera").getDirection());
        Game.NoExceptions();
    }

    [Fact]
    public void OnAndroidASwipeSteersTheBall()
    {
        // PLATFORM=Android switches control to swipes; this touch runs mostly upward, by 300
        // pixels against 10 sideways.
        Game.Start(8, ("PLATFORM", "Android"));
        Game.Resume();
        float z = Game.Ball.z;
        Game.Run("touch 900 300 began", "touch 910 600 ended", "wait 1");
        Assert.True(Game.Ball.z > z + 3);
        Game.NoExceptions();
    }
}
