// Both tasks of a level are shown with their texts and progress and change colour and sprite
// as time, cuts, lives and the marked zones change.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads one level with stored values set on the fresh profile, steers the ball with
/// typed keys and frame waits, and reads both task panels through the host's text and component
/// lookups. Progress text, colour and status sprite are checked before and after the change that
/// decides the task, and each test ends by asserting that no exception was logged.
/// </summary>
public class TaskTests
{
    const string First = "First task", Second = "Second task";
    /// <summary>
    /// Game.Run adds a newline after the command's output, so the text is trimmed before comparing.
    /// </summary>
    static string Progress(string task) => Game.Run("text " + task + "/Task progress").Trim();
    static Color Colour(string task) => Game.Get<TextMesh>(task + "/Task progress").color;
    static string Status(string task) => Game.Get<SpriteRenderer>(task + "/Task status").sprite.name;
    /// <summary>
    /// Assert.Equal compares these colours exactly, so they must match the values the task code
    /// sets.
    /// </summary>
    static readonly Color green = new Color(0.36f, 1.0f, 0.25f), red = new Color(1.0f, 0.18f, 0.18f);

    [Fact]
    public void TimeAndCutsTasksCountUpAndTurnRedPastTheirLimits()
    {
        Game.Start(34, () => PlayerPrefs.SetInt("Speed", 8));
        Assert.Contains("25 seconds", Game.Run("text Info about tasks/First/Text"));
        Assert.Contains("8 times", Game.Run("text Info about tasks/Second/Text"));
        // No cut has been made before play starts.
        Assert.Equal("0/8", Progress(Second));
        Assert.Equal(green, Colour(First));
        Game.Resume();
        // Across the sea between the bottom border and the frame, onto the frame's side.
        Game.Run("key LeftArrow");
        Game.Frames(() => Game.Ball.x < 6.2f, 8);
        Game.Run("key UpArrow");
        Game.Frames(() => Game.Ball.z > 7, 5);
        Assert.Equal("1/8", Progress(Second));
        // Frames polls up to 30 seconds at 60 frames a second and stops as soon as the first task
        // reads 25/25.
        Game.Frames(() => Progress(First) == "25/25", 30);
        Assert.Equal(green, Colour(First));
        // One more second passes the 25-second limit, so the count reads 26/25 and the task turns
        // red and failed.
        Game.Run("wait 1");
        Assert.Equal("26/25", Progress(First));
        Assert.Equal(red, Colour(First));
        Assert.Equal("failed", Status(First));
        Game.NoExceptions();
    }

    [Fact]
    public void LivesAndRedZoneTasksFailWhenALifeTooManyIsLostAndTheZoneIsTouched()
    {
        Game.Start(8, () => { PlayerPrefs.SetInt("Speed", 8); PlayerPrefs.SetInt("Lifes", 5); });
        // Before play, the red zone task already shows completed.
        Assert.Equal("completed", Status(Second));
        Game.Resume();
        // Two deaths in a row; the 2.5-second wait lets the ball come back before the next run.
        for (int i = 0; i < 2; i++)
        {
            Game.RunIntoOwnMark();
            Game.Run("wait 2.5");
        }
        // Two lives lost against a limit of one.
        Assert.Equal("2/1", Progress(First));
        Assert.Equal("failed", Status(First));
        // A small loop from the top border into the red zone, rows 2-7 and columns 14-18.
        Game.Run("key LeftArrow", "wait 2.5", "key UpArrow", "wait 3", "key RightArrow");
        Game.Frames(() => Game.Ball.x > 19.9f, 5);
        foreach (GameObject e in GameObject.FindGameObjectsWithTag("Sea_enemy")) e.transform.position = new Vector3(8, 0.35f, 6);
        Game.Run("key DownArrow", "wait 0.5", "key RightArrow", "wait 0.2", "key UpArrow", "wait 1");
        Assert.Equal("failed", Status(Second));
        Game.NoExceptions();
    }

    [Fact]
    public void AZoneTaskIsCompletedOnceTheWholeZoneIsLand()
    {
        Game.Start(7, () => { PlayerPrefs.SetInt("Tutorial joystick", 1); PlayerPrefs.SetInt("Speed", 8); });
        // While the zone still has sea, the zone task shows a warning.
        Assert.Equal("warning", Status(Second));
        Assert.Equal("yellow zone", Game.Get<SpriteRenderer>(Second + "/Zone").sprite.name);
        Game.Resume();
        GameObject.FindGameObjectsWithTag("Sea_enemy")[0].transform.position = new Vector3(8, 0.35f, 24);
        // Around the zone, rows 15-22 and columns 12-20: up column 11, along row 14, down column 21.
        Game.Run("key LeftArrow");
        Game.Frames(() => Game.Ball.x <= 15.1f, 3);
        Game.Run("key UpArrow");
        Game.Frames(() => Game.Ball.z >= 12, 3);
        Game.Run("key RightArrow");
        Game.Frames(() => Game.Ball.x >= 24.9f, 3);
        Game.Run("key DownArrow");
        // Below z 3.2 the ball has reached the bottom border, the same test Game.Cut uses, which
        // closes the loop and makes the zone land.
        Game.Frames(() => Game.Ball.z < 3.2f, 3);
        Assert.Equal("completed", Status(Second));
        Game.NoExceptions();
    }
}
