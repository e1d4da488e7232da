// Leaderboards, promo config, cross promotion, ads. The process's HTTP proxy is a
// small server on 127.0.0.1 that answers the promo hosts' URLs with the replies a test serves
// (404 for the rest), as a promo server would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Velnotia.CrossPromo;
using Xunit;

public class ServicesTests : GameTest, IDisposable
{
    /// <summary>
    /// The 42 in Config's query is the game id; the GameID case swaps it for 0 to serve the URL
    /// that is requested with GameID 0.
    /// </summary>
    const string Config = "http://promo-server.example/adz/_call.php?game=42";
    const string Picture = "http://promo-server.example/adz/promo.png";
    const string Descriptor = "http://crosspromo-server.example/crosspromo/descriptor.json";
    const string Icon = "http://crosspromo-server.example/crosspromo/icon.png";
    // Unity Ads, every 2nd game, 2.5 s after the end panel, one on Home.
    const string GoodConfig = "ok###market://details?id=com.example.promogame###promo-server.example/adz/promo.png###unity###0###2.5###2###1";
    /// <summary>
    /// Png is served both as the promo picture and as the cross-promo icon; the tests expect its
    /// texture width to be 1, against 64 for the default picture.
    /// </summary>
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
    /// <summary>
    /// Maps a requested URL to its reply. The listener thread reads it and the tests write it, so
    /// both lock on it. A client that talks to a proxy puts the absolute URL in its request line,
    /// which is why the keys are full URLs.
    /// </summary>
    static readonly Dictionary<string, byte[]> Replies = new Dictionary<string, byte[]>();
    /// <summary>
    /// Captured at construction, before a test switches culture, so that Dispose can put it back
    /// after a de-DE test.
    /// </summary>
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    // .NET reads the proxy once, at the first request of the process: set it before any test runs.
#pragma warning disable CA2255
    [ModuleInitializer]
#pragma warning restore CA2255
    internal static void StartPromoServer()
    {
        // Port 0 lets the system pick a free port, which is read back below to build the proxy
        // address.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // A background thread, so it never keeps the test process alive; it serves one connection
        // at a time and closes each after one reply.
        new Thread(() =>
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    // The request line splits into method, URL and version; a connection closed
                    // before sending one falls back to /, which no test serves, so it gets a 404.
                    string url = (reader.ReadLine() ?? "GET / HTTP/1.1").Split(' ')[1];
                    // Headers are read and dropped up to the blank line that ends them; any
                    // request body is not read.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    byte[] body;
                    lock (Replies)
                        Replies.TryGetValue(url, out body);
                    // Content-Length and Connection: close tell the client where the reply ends;
                    // an unknown URL gets a 404 with an empty body.
                    stream.Write(Encoding.ASCII.GetBytes((body != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
                        + "\r\nContent-Length: " + (body ?? new byte[0]).Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(body ?? new byte[0]);
                }
            }
        }) { IsBackground = true }.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
    }

    public ServicesTests()
    {
        // AdShown is static and xUnit builds a new instance per test, so each test starts with it
        // cleared.
        CrossPromoController.AdShown = false;
    }

    /// <summary>
    /// Clears the served replies and restores the static flag and the culture so nothing carries
    /// into the next test. The unqualified Dispose() below cannot bind to this explicit
    /// implementation, so it reaches the other Dispose in scope.
    /// </summary>
    void IDisposable.Dispose()
    {
        lock (Replies)
            Replies.Clear();
        CrossPromoController.AdShown = false;
        CultureInfo.CurrentCulture = culture;
        Dispose();
    }

    /// <summary>
    /// A later call for the same URL replaces the reply, which the malformed-config loop relies on.
    /// </summary>
    static void Serve(string url, byte[] reply)
    {
        lock (Replies)
            Replies[url] = reply;
    }

    static void Serve(string url, string reply)
    {
        Serve(url, Encoding.UTF8.GetBytes(reply));
    }

    /// <summary>
    /// Freq and Dlay go out as JSON strings, and the delay is concatenated under the current
    /// culture, so the JSON must be built before a test switches to de-DE, as the disabled case
    /// does.
    /// </summary>
    static string DescriptorJson(bool enabled, int freq, float delay)
    {
        return "{\"IsEnabled\": " + (enabled ? "true" : "false") + ", \"FrameColor\": \"FF8000\", \"NewTextColor\": \"00FF00\", \"PlayBtnColor\": \"0000FF\", "
            + "\"App-Android\": {\"AppTitle\": \"Other Drift\", \"IconUrl\": \"" + Icon + "\", \"Id\": \"com.example.otherdrift\", "
            + "\"Freq\": \"" + freq + "\", \"AgrMode\": \"0\", \"Dlay\": \"" + delay + "\", \"CurAdNet\": \"admob\"}}";
    }

    /// <summary>
    /// Logged only tells whether a line appears; this counts the log lines that contain text, for
    /// checks that something happened a given number of times.
    /// </summary>
    static int Count(string text)
    {
        return Engine.Lines.Count(line => line.Contains(text));
    }

    /// <summary>
    /// Looked up on every read, so it returns the button of whichever scene is loaded at that
    /// moment.
    /// </summary>
    static Image PromoButton
    {
        get { return GameObject.Find("PromoBt").GetComponent<Image>(); }
    }

    [Fact]
    public void LeaderboardsSignInLoadEachCircuitsTopTimesAndTakeScores()
    {
        Play(@"wait 3.5
            call PlayServiceManager.SubmitLevelTime 2 83.456
            call PlayServiceManager.SubmitLevelTime 2 79.5
            call PlayServiceManager.SubmitLevelTime 8 90
            call PlayServiceManager.SubmitLevelScore 2 5000
            call PlayServiceManager.LoadAllTopScores
            wait 0.1
            call PlayServiceManager.ShowLeaderboards");

        Assert.Equal("LocalPlayer", Globals.nickName);
        // One list per circuit, empty when a circuit has no times, as index 0 shows.
        Assert.Equal(Scenes.Circuits, Globals.BestLapTimes.Count);
        // Times are kept in seconds and sorted ascending, and they are logged in milliseconds
        // (79.5 s as 79500); circuit index 2 appears as circuit3 and circuitTime3.
        Assert.Equal(new[] { 79.5f, 83.456f }, Globals.BestLapTimes[2]);
        Assert.Equal(new[] { 90f }, Globals.BestLapTimes[8]);
        Assert.Empty(Globals.BestLapTimes[0]);
        Assert.True(Logged("Leaderboard circuit3: 5000"));
        Assert.True(Logged("Leaderboard circuitTime3: 79500, 83456"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LeaderboardsSignedOutKeepOneEmptyListPerCircuitAndSignInToShow()
    {
        Play(@"wait 3.5
            call PlayServiceManager.SubmitLevelTime 0 60
            call PlayServiceManager.LoadAllTopScores
            wait 0.1
            set UM_GameServiceManager.Instance.ConnectionSate DISCONNECTED
            call PlayServiceManager.LoadAllTopScores
            wait 0.1");
        // The second load runs disconnected and fails once per circuit, leaving every list empty,
        // including the 60 s loaded before.
        Assert.Equal(Scenes.Circuits, Count("Load top score fail: 1 / player not connected"));
        Assert.Equal(Scenes.Circuits, Globals.BestLapTimes.Count);
        Assert.All(Globals.BestLapTimes, Assert.Empty);

        // Showing the leaderboards brings the 60 s time back, logged as 60000 on circuitTime1.
        Play("call PlayServiceManager.ShowLeaderboards\nwait 0.1");
        Assert.Equal(new[] { 60f }, Globals.BestLapTimes[0]);
        Assert.True(Logged("Leaderboard circuitTime1: 60000"));
    }

    [Fact]
    public void PromoConfigSetsTheAdSettingsAndThePromoButtons()
    {
        Serve(Config, GoodConfig);
        Serve(Picture, Png);
        // A device whose decimal separator is a comma reads the dotted delay all the same.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Play("wait 3.5");

        ServerManager server = ServerManager.Instance;
        Assert.True(ServerManager.hasNetwork);
        // GoodConfig's fields, split on ###, land in order: network unity, ModeAgressif 0, delay
        // 2.5, frequency 2, and Home ad 1 read as true.
        Assert.Equal(("unity", "0", true), (server.CurrentAdNetwork, server.ModeAgressif, server.HomeAd));
        Assert.Equal((2.5f, 2), (ServerManager.Delayvar, ServerManager.Frequence));

        // After LoadGame the promo button carries the served picture and opens the config's market
        // URL.
        Play("call HomeManager.LoadGame\nwait 1\nclick PromoBt");
        Assert.Equal(1, PromoButton.sprite.texture.width);
        Assert.True(Logged("OpenURL: market://details?id=com.example.promogame"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PromoConfigFallsBackToTheDefaultsWholeWhenOfflineOrMalformed()
    {
        Play("wait 3.5\nclick PromoBt");
        ServerManager server = ServerManager.Instance;
        // Nothing is served yet, so the config request gets a 404 and every setting checked here
        // keeps its default.
        Action defaults = () =>
        {
            Assert.False(ServerManager.hasNetwork);
            Assert.Equal(("admob", "1", 0.75f, 1), (server.CurrentAdNetwork, server.ModeAgressif, ServerManager.Delayvar, ServerManager.Frequence));
            Assert.Equal(server.defaultMarketUrl, ServerManager.AutoPromoMarketUrl);
            Assert.Equal(64, PromoButton.sprite.texture.width);
        };
        Action fetch = () =>
        {
            server.UpdateInfo();
            Play("wait 0.1");
        };
        defaults();
        Assert.True(Logged("OpenURL: " + server.defaultMarketUrl));

        // Each reply breaks one field: the first lacks the eighth field, the second's market URL
        // is not a URL, the third's delay is not a number and the fourth's frequency is not an
        // integer. A good fetch, checked through unity, comes first each time, so the return to
        // the defaults can be seen.
        foreach (string reply in new[]
        {
            "ok###market://details?id=a###pic###unity###0###2.5###2",
            "ok###not a url###pic###unity###0###2.5###2###1",
            "ok###market://details?id=a###pic###unity###0###soon###2###1",
            "ok###market://details?id=a###pic###unity###0###2.5###2.5###1"
        })
        {
            Serve(Config, GoodConfig);
            fetch();
            Assert.Equal("unity", server.CurrentAdNetwork);
            Serve(Config, reply);
            fetch();
            defaults();
        }

        // Only "0" turns the Home ad off; a picture that can't be fetched gives the default one.
        Serve(Config, GoodConfig.Substring(0, GoodConfig.Length - 1) + "0");
        // Replacing the final 1 with 0 turns the Home ad off; the picture is not served in this
        // test, so the 64-wide default sprite stays.
        fetch();
        Assert.False(server.HomeAd);
        Assert.Equal(64, PromoButton.sprite.texture.width);
        Serve(Config, GoodConfig.Substring(0, GoodConfig.Length - 1));
        // With the last field empty the reply ends in ###, and the Home ad is on again.
        fetch();
        Assert.True(server.HomeAd);

        // A GameID of 0 ignores the reply.
        server.GameID = 0;
        // The URL with 0 in place of 42 is served a good reply, yet the settings stay at their
        // defaults.
        Serve(Config.Replace("42", "0"), GoodConfig);
        fetch();
        defaults();
    }

    [Fact]
    public void CrossPromotionShowsTheAppWhoseButtonsOpenItsStorePage()
    {
        Serve(Descriptor, DescriptorJson(true, 4, 1.5f));
        Serve(Icon, Png);
        Play("wait 3.5");

        CrossPromoController promo = Find<CrossPromoController>();
        Assert.True(promo.PromoWindow.activeSelf);
        // The fetched icon is written to Utils.GetImagePath() byte for byte and shown as the
        // sprite.
        Assert.Equal(Png, File.ReadAllBytes(Utils.GetImagePath()));
        Assert.Equal(1, promo.PromoImage.sprite.texture.width);
        Assert.Equal(new Color(1f, 128 / 255f, 0f, 1f), promo.FrameImage.color);

        Play("click PlayBtn\nclick OkBtn");
        // PlayBtn and OkBtn both open the promoted app's store page, so the URL is logged twice.
        Assert.Equal(2, Count("OpenURL: market://details?id=com.example.otherdrift"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CrossPromotionShowsNothingWhenUnreachableWithoutIconOrDisabled()
    {
        // Unreachable: nothing shown, and the next scene tries again.
        Play("wait 3.5");
        Assert.False(CrossPromoController.AdShown);
        Assert.False(Find<CrossPromoController>().PromoWindow.activeSelf);

        Serve(Descriptor, DescriptorJson(true, 4, 1.5f));
        // The descriptor can now be reached but its icon cannot, so loading the image fails,
        // nothing is shown, and AdShown stays false for the next attempt.
        Play("call HomeManager.LoadGame\nwait 1");
        Assert.True(Logged("CrossPromo: Failded to load image"));
        Assert.False(CrossPromoController.AdShown);
        Assert.False(Find<CrossPromoController>().PromoWindow.activeSelf);

        // Disabled: frequency and delay still go to ServerManager, once a session.
        Serve(Descriptor, DescriptorJson(false, 5, 3.5f));
        Serve(Icon, Png);
        // The descriptor was built before this switch, under the earlier culture; it is then read
        // under de-DE, and the 3.5 still comes out as 3.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Play("call LevelSelectionManager.GoHome\nwait 1");
        Assert.Equal((5, 3.5f), (ServerManager.Frequence, ServerManager.Delayvar));
        // AdShown turns true even though the window stays hidden and no icon file is written.
        Assert.True(CrossPromoController.AdShown);
        Assert.False(Find<CrossPromoController>().PromoWindow.activeSelf);
        Assert.False(File.Exists(Utils.GetImagePath()));
    }

    [Fact]
    public void AdsFollowTheFetchedSettings()
    {
        Serve(Config, GoodConfig);
        Play("wait 3.5\ncall HomeManager.LoadGame\nwait 1\ncall LevelSelectionManager.GoHome\nwait 1");
        // With the Home ad on, one Unity video plays across the trip to a game and back Home.
        Assert.Equal(1, Count("Unity Ads: video played"));

        // Game 1 is not due (every 2nd); game 2 is, 2.5 s after the end panel.
        Race("LaunchInfinityMode");
        // A banner shows after the first game, but the video count stays 1.
        Play("enter CarTrigger Water\nwait 5");
        Assert.True(Logged("AdMob: banner shown"));
        Assert.Equal(1, Count("Unity Ads: video played"));
        Play("call GameManager.RestartLevel\nwait 1\nenter CarTrigger Water\nwait 4.2");
        // 4.2 s after the water, the 2.5 s delay after the end panel has not run out; by 4.8 s it
        // has. The panel therefore appears between 1.7 and 2.3 s after the water.
        Assert.Equal(1, Count("Unity Ads: video played"));
        Play("wait 0.6");
        Assert.Equal(2, Count("Unity Ads: video played"));
        // With unity as the network, no AdMob interstitial is logged.
        Assert.Equal(0, Count("AdMob: interstitial"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AdsOfflineUseAdMobAfterEveryGameAndARestartCancelsThePendingOne()
    {
        Race("LaunchInfinityMode");
        // Offline the defaults apply: AdMob, after every game, 0.75 s delay. By 2.6 s after the
        // water the interstitial is loaded but not shown; by 3.0 s it is shown.
        Play("enter CarTrigger Water\nwait 2.6");
        Assert.Equal((1, 0), (Count("AdMob: interstitial loaded"), Count("AdMob: interstitial shown")));
        Play("wait 0.4");
        Assert.Equal(1, Count("AdMob: interstitial shown"));

        // The second game is restarted at 2.3 s, before its interstitial is due, so a second one
        // is loaded but not shown, and the banner is hidden.
        Play("call GameManager.RestartLevel\nwait 1\nenter CarTrigger Water\nwait 2.3\ncall GameManager.RestartLevel\nwait 2");
        Assert.Equal((2, 1), (Count("AdMob: interstitial loaded"), Count("AdMob: interstitial shown")));
        Assert.True(Logged("AdMob: banner hidden"));
    }
}
