// The tutorials of levels 1 and 2 walked to the end, and remembered afterwards.
using UnityEngine;
using Xunit;

public class TutorialTests
{
    const string Tutorial = "Text and sprites/Canvas/Tutorial";
    /// <summary>
    /// Reads the current tutorial hint, trimmed.
    /// </summary>
    static string Hint() => Game.Run("text " + Tutorial + "/Background/Text").Trim();

    [Fact]
    public void Level1WalksThroughSwipesSeaLandStoppingEnemiesAndABonus()
    {
        // Scene 6 is level 1 with the swipe tutorial, and speed 8 is stored before the scene
        // starts.
        Game.Start(6, () => PlayerPrefs.SetInt("Speed", 8));
        Game.Resume();
        Assert.Equal("Swipe up the screen by your finger.", Hint());
        Game.Run("key UpArrow");
        // The next hint shows only after the ball has moved past the given coordinate, here z
        // above 11.5 after the up key.
        Game.Frames(() => Game.Ball.z > 11.5f, 5);
        Game.Run("wait 0.1");
        Assert.Equal("Swipe left the screen by your finger.", Hint());
        Game.Run("key LeftArrow");
        Game.Frames(() => Game.Ball.x < 2.9f, 5);
        Game.Run("wait 0.1");
        Assert.Equal("This is a sea.", Hint());
        // Space advances a text hint. The five presses after "This is a land." end the swipe part
        // and store "Tutorial swipe" as 1.
        Game.Run("key Space", "wait 0.1");
        Assert.Equal("This is a land.", Hint());
        for (int i = 0; i < 5; i++) Game.Run("key Space", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial swipe"));
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Bonus"));
        // A bonus must already be on the field, and within 3 seconds its hint appears.
        Game.Run("wait 3");
        Assert.Equal("This is a bonus.", Hint());
        // Five more presses finish the tutorial: "Tutorial bonus" is stored, the tutorial object
        // is gone and time runs at scale 1.
        for (int i = 0; i < 5; i++) Game.Run("key Space", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial bonus"));
        Assert.Null(Game.Find(Tutorial));
        Assert.Equal(1f, Time.timeScale);

        // Reloading level 1 shows no tutorial, since both flags are stored.
        Game.Run("scene 6", "wait 0.1");
        Assert.Null(Game.Find(Tutorial));
        Game.NoExceptions();
    }

    [Fact]
    public void Level2WalksThroughSwitchingToTheJoystick()
    {
        // Scene 7 is level 2, and its tutorial opens on the hint to switch control type.
        Game.Start(7);
        Assert.Equal("You can switch control by the type. Push on the pause button and chose the needed item of menu.", Hint());
        // Choosing the joystick in control settings and confirming with OK moves the hint to the
        // joystick step.
        Game.Run("click Text and sprites/Canvas/Pause menu/Start buttons/Control settings button",
            "click Text and sprites/Canvas/Control settings/Joystick button",
            "click Text and sprites/Canvas/Joystick settings/OK button");
        Assert.StartsWith("Use a joystick to control your move.", Hint());
        Game.Resume();
        Game.Run("key Space", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial joystick"));
        Assert.Null(Game.Find(Tutorial));

        // The stored "Tutorial joystick" flag keeps the tutorial away on reload.
        Game.Run("scene 7", "wait 0.1");
        Assert.Null(Game.Find(Tutorial));
        Game.NoExceptions();
    }
}
