// Online data: the dev setup scenes choose the environment and the announcement date (J42); outside Development the
// splash reads the content server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameProcess;

public class OnlineDataTests
{
    readonly List<string> logs = new List<string>();

    static void Click(string path) { Assert.True(EngineHost.Click(Find(path)), path); EngineHost.Frames(2); }

    static void TypeInto(string path, string text) { Click(path); Assert.True(EngineHost.Type(text)); }

    // The dev setup in an environment, then the date setter with the given day, month, year and Submit.
    void SetUp(string environment, ContentServer server, string day, string month, string year)
    {
        Start(Path.Combine(Path.GetTempPath(), "dreamscapes-online-" + Guid.NewGuid().ToString("N")));
        Application.logMessageReceived += (msg, stack, type) => logs.Add(type + ": " + msg);
        SceneManager.LoadScene("00-AppDevSetup");
        EngineHost.Frames(2);
        Click("Canvas/" + environment);
        server?.PointGameAtIt();
        TypeInto("Canvas/Date", day);
        TypeInto("Canvas/Month", month);
        TypeInto("Canvas/Year", year);
        Click("Canvas/Submit");
    }

    [Fact]
    public void J42_StagingWithADateReadsTheServerAndTheSplashShowsS_ABadDateIsRefused()
    {
        using var server = new ContentServer();
        SetUp("Staging", server, "31", "02", "2026");
        Assert.Equal("Invalid Input Date", TextOf("Canvas/ErrorMessage"));
        Assert.Equal("Announcement Date Setter", SceneManager.GetActiveScene().name);

        TypeInto("Canvas/Date", "10");
        Click("Canvas/Submit");
        Assert.Equal("01-Disclaimer", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("02-Splash");
        EngineHost.Frames(150);
        Assert.EndsWith("-S", TextOf(SplashMenu + "ClientVersion"));
        Assert.True(Find(SplashMenu + "Play").activeInHierarchy);
        Assert.Contains("/dreamscapes/staging/announcements/manifest.json", server.Requested);
    }
}
