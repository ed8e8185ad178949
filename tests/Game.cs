// Test helper: starts the time service replacement once, keeps PlayerPrefs and cloud saves in
// memory, and drives the host's scenes with its typed commands, as a player would.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static readonly ISocialPlatform noService;
    public static readonly List<string> Exceptions = new List<string>();

    static Game()
    {
        TcpListener server = TimeServer.Start(0);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        Environment.SetEnvironmentVariable("PLAYERPREFS", null);
        Environment.SetEnvironmentVariable("CLOUD_SAVES", null);
        noService = Social.Active;
        Commands.Setup();
        Application.logMessageReceived += (m, trace, type) => { if (type == LogType.Exception) Exceptions.Add(m + "\n" + trace); };
    }

    /// <summary>A new profile on a desktop player with ads, then the scene loaded through the host.</summary>
    public static void Start(int scene, params (string name, string value)[] environment)
    {
        foreach (string name in new[] { "PLATFORM", "ADS", "ANDROID_PACKAGES", "SYSTEM_LANGUAGE", "SCREEN" })
            Environment.SetEnvironmentVariable(name, null);
        foreach (var (name, value) in environment) Environment.SetEnvironmentVariable(name, value);
        Social.Active = noService;
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Exceptions.Clear();
        Run("log");
        Run("scene " + scene);
    }

    public static string Run(params string[] lines)
    {
        string output = "";
        foreach (string line in lines) output += Commands.Run(line) + "\n";
        return output;
    }

    public static GameObject Find(string path) => Commands.Find(path);
    public static T Get<T>(string path) => Find(path).GetComponent<T>();

    public static void NoExceptions() => Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
}
