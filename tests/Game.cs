// Test helper: starts the time service replacement once, keeps PlayerPrefs and cloud saves in
// memory, and drives the host's scenes with its typed commands, as a player would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static readonly ISocialPlatform noService;
    static TcpListener timeService;
    public static readonly List<string> Exceptions = new List<string>();

    static Game()
    {
        timeService = TimeServer.Start(0);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)timeService.LocalEndpoint).Port);
        Environment.SetEnvironmentVariable("PLAYERPREFS", null);
        Environment.SetEnvironmentVariable("CLOUD_SAVES", null);
        noService = Social.Active;
        Commands.Setup();
        Application.logMessageReceived += (m, trace, type) => { if (type == LogType.Exception) Exceptions.Add(m + "\n" + trace); };
    }

    /// <summary>A new profile on a desktop player with ads, then the scene loaded through the host.</summary>
    public static void Start(int scene, params (string name, string value)[] environment) => Start(scene, null, environment);

    /// <summary>As Start, with stored values set on the new profile before the scene loads.</summary>
    public static void Start(int scene, Action prefs, params (string name, string value)[] environment)
    {
        foreach (string name in new[] { "PLATFORM", "ADS", "ANDROID_PACKAGES", "SYSTEM_LANGUAGE", "SCREEN" })
            Environment.SetEnvironmentVariable(name, null);
        foreach (var (name, value) in environment) Environment.SetEnvironmentVariable(name, value);
        Social.Active = noService;
        PlayerPrefs.DeleteAll();
        prefs?.Invoke();
        Time.timeScale = 1;
        Exceptions.Clear();
        Run("log");
        Run("scene " + scene);
    }

    /// <summary>
    /// Runs a test with cloud saves in a new folder, then deletes it and leaves them in memory again,
    /// as the static constructor does.
    /// </summary>
    public static void InCloudFolder(Action<string> test)
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cloud-" + Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("CLOUD_SAVES", folder);
        try
        {
            test(folder);
        }
        finally
        {
            Environment.SetEnvironmentVariable("CLOUD_SAVES", null);
            System.IO.Directory.Delete(folder, true);
        }
    }

    /// <summary>Runs a test with the time service stopped, then starts it again on its port.</summary>
    public static void Offline(Action test)
    {
        int port = ((IPEndPoint)timeService.LocalEndpoint).Port;
        timeService.Stop();
        try
        {
            test();
        }
        finally
        {
            timeService = TimeServer.Start(port);
        }
    }

    public static string Run(params string[] lines)
    {
        string output = "";
        foreach (string line in lines) output += Commands.Run(line) + "\n";
        return output;
    }

    public static GameObject Find(string path) => Commands.Find(path);
    public static T Get<T>(string path) => Find(path).GetComponent<T>();

    public static Vector3 Ball => Find("Player").transform.position;

    /// <summary>A dead ball waits away at x -100 until it comes back.</summary>
    static bool Dead => Ball.x < -50;

    public static void Frames(Func<bool> until, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !until(); i++) Commands.Frames(1);
    }

    /// <summary>Play, then the countdown.</summary>
    public static void Resume() => Run("click Text and sprites/Canvas/Pause menu/Start buttons/Play button", "wait 2.5");

    /// <summary>
    /// Along the border to column x, then straight across the sea to the other border; a dead ball
    /// ends the cut, and the next one waits for it to come back.
    /// </summary>
    public static void Cut(float x)
    {
        Frames(() => !Dead, 1);
        bool fromBottom = Ball.z < 15;
        Run("key " + (Ball.x > x ? "LeftArrow" : "RightArrow"));
        Frames(() => Math.Abs(Ball.x - x) < 0.2f || Dead, 8);
        Run("key " + (fromBottom ? "UpArrow" : "DownArrow"));
        Frames(() => (fromBottom ? Ball.z > 26.8f : Ball.z < 3.2f) || Dead, 12);
    }

    /// <summary>The screen point where the main camera sees a world point.</summary>
    public static Vector2 ScreenPoint(Vector3 world)
    {
        Camera cam = Camera.main;
        Vector3 q = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
        float tan = (float)Math.Tan(cam.fieldOfView * Math.PI / 360.0);
        float aspect = Screen.width / (float)Screen.height;
        return new Vector2((q.x / (q.z * tan * aspect) + 1) / 2 * Screen.width, (q.y / (q.z * tan) + 1) / 2 * Screen.height);
    }

    /// <summary>Cuts the sea beside the sea enemies, on the side with more sea, until done (40 cuts at most).</summary>
    public static void CutBesideEnemies(Func<bool> done)
    {
        for (int i = 0; i < 40 && !done(); i++)
        {
            var sea = GameObject.FindGameObjectsWithTag("Field").Select(t => t.transform.position.x).ToList();
            var enemies = GameObject.FindGameObjectsWithTag("Sea_enemy").Select(e => e.transform.position.x).ToList();
            float left = enemies.Min() - 2.5f, right = enemies.Max() + 2.5f;
            Cut(sea.Count(x => x > right) >= sea.Count(x => x < left) ? Mathf.Round(right) : Mathf.Round(left));
        }
    }

    /// <summary>
    /// Into the sea, left, back, then right across its own mark: the ball dies. The sea enemies
    /// are put in the far corner first, so that none of them ends the run sooner.
    /// </summary>
    public static void RunIntoOwnMark()
    {
        bool bottom = Ball.z < 15;
        foreach (GameObject e in GameObject.FindGameObjectsWithTag("Sea_enemy")) e.transform.position = new Vector3(33, 0.35f, bottom ? 23 : 7);
        string away = bottom ? "UpArrow" : "DownArrow", back = bottom ? "DownArrow" : "UpArrow";
        Run("key " + away, "wait 0.6", "key LeftArrow", "wait 0.4", "key " + back, "wait 0.25", "key RightArrow", "wait 0.6");
    }

    public static void NoExceptions() => Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
}
