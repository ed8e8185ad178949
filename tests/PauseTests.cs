// Pause, play with the countdown, restart, menu, Escape and the control settings.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PauseTests
{
    /// <summary>
    /// Path prefix of the pause canvas; every button and text path in this class is built on it.
    /// </summary>
    const string Canvas = "Text and sprites/Canvas";

    [Fact]
    public void PausePlayRestartAndMenu()
    {
        // Scene 8 opens paused with the start buttons showing, and it stays paused until
        // Game.Resume runs.
        Game.Start(8);
        Assert.True(Game.Get<PauseMenu>(Canvas).isPaused());
        Game.Resume();
        Assert.False(Game.Get<PauseMenu>(Canvas).isPaused());
        Assert.Equal(1f, Time.timeScale);
        // Escape during play brings back the pause buttons and stops time by setting the time
        // scale to 0.
        Game.Run("key Escape");
        Assert.True(Game.Find(Canvas + "/Pause menu/Pause buttons").activeInHierarchy);
        Assert.Equal(0f, Time.timeScale);
        // Play does not resume at once. One second after the click, the countdown text reads "1",
        // and the time scale is back at 1 only after a further 1.5 seconds.
        Game.Run("click " + Canvas + "/Pause menu/Pause buttons/Play button", "wait 1");
        Assert.Equal("1", Game.Run("text " + Canvas + "/Timer after pause").Trim());
        Game.Run("wait 1.5");
        Assert.Equal(1f, Time.timeScale);
        // Restart reloads the same scene, which opens with the start buttons again and not the
        // pause buttons.
        Game.Run("click " + Canvas + "/Pause button", "click " + Canvas + "/Pause menu/Pause buttons/Restart button", "wait 0.2");
        Assert.Equal(8, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Game.Find(Canvas + "/Pause menu/Start buttons").activeInHierarchy);
        // While the start buttons show, Escape leaves for the menu scene (build index 0) instead
        // of pausing.
        Game.Run("key Escape", "wait 0.2");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Game.Run("scene 8", "click " + Canvas + "/Pause menu/Start buttons/Menu button", "wait 0.2");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Game.NoExceptions();
    }

    [Fact]
    public void ControlSettingsChooseTheJoystickMoveAndResizeItAndRememberIt()
    {
        Game.Start(8);
        Game.Run("click " + Canvas + "/Pause menu/Start buttons/Control settings button",
            "click " + Canvas + "/Control settings/Joystick button");
        Assert.True(Game.Find("Camera/Joystick").activeInHierarchy);
        Vector3 before = Game.Find("Camera/Joystick").transform.localPosition;
        Vector2 stick = Game.ScreenPoint(Game.Find("Camera/Joystick/stick").transform.position);
        // Drags from the stick's screen point in eleven mouse-down steps of 10 by 5 pixels, ending
        // 100 by 50 pixels away, and releases there. The joystick's local position must then have
        // moved by more than 0.2 and 0.1.
        for (int i = 0; i <= 10; i++) Game.Run($"mouse {stick.x + 10 * i} {stick.y + 5 * i} down");
        Game.Run($"mouse {stick.x + 100} {stick.y + 50} up");
        Vector3 moved = Game.Find("Camera/Joystick").transform.localPosition;
        Assert.True(moved.x > before.x + 0.2f && moved.y > before.y + 0.1f, "" + moved);
        // The scale goes straight to the camera's scaleJoystick. OK then stores "Joystick" as the
        // control type and hands it to the player.
        Game.Run("send Camera scaleJoystick 0.8", "click " + Canvas + "/Joystick settings/OK button");
        Assert.Equal("Joystick", PlayerPrefs.GetString("ControlType"));
        Assert.Equal("Joystick", Game.Get<PlayerController>("Player").getTypeControl());

        // Reloading the scene must restore the dragged position and the 0.8 scale, compared to 3
        // decimal places.
        Game.Run("scene 8");
        Assert.Equal(moved.x, Game.Find("Camera/Joystick").transform.localPosition.x, 3);
        Assert.Equal(0.8f, Game.Find("Camera/Joystick").transform.localScale.x, 3);
        Game.Resume();
        Assert.True(Game.Find("Camera/Joystick").activeInHierarchy);

        // Choosing Swipe from the pause menu during play overwrites the stored control type and
        // the player's control at once.
        Game.Run("click " + Canvas + "/Pause button", "click " + Canvas + "/Pause menu/Pause buttons/Control settings button",
            "click " + Canvas + "/Control settings/Swipe button");
        Assert.Equal("Swipe", PlayerPrefs.GetString("ControlType"));
        Assert.Equal("Swipe", Game.Get<PlayerController>("Player").getTypeControl());
        Game.NoExceptions();
    }
}
