using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// The stand-ins hold static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game as the host joins it, saving to a new folder, with no network (a closed port as proxy).</summary>
public class GameTests : IDisposable
{
    private const string BannerShown = "BannerView YOUR_BANNER_AD_UNIT_ID shown at Top";
    private const string InterstitialShown = "InterstitialAd YOUR_INTERSTITIAL_AD_UNIT_ID shown";
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // Page(0) binds a free loopback port; stopping it at once leaves that port number with
        // nothing listening on it.
        Page closed = new Page(0);
        closed.Stop();
        ProxyAt(closed.Port);
        Ad.FailLoads = false;
        Console.SetOut(this.output);
    }

    public void Dispose()
    {
        Directory.Delete(Application.persistentDataPath, true);
    }

    private static void ProxyAt(int port)
    {
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    private static script Start()
    {
        script game = new script();
        Engine.Start(game, new AdManager());
        return game;
    }

    /// <summary>A second for a connection check's result, then a zero-length frame that takes it in.</summary>
    private static void Wait()
    {
        Thread.Sleep(1000);
        Engine.Frame(0);
    }

    /// <summary>True when the game did not quit.</summary>
    private static bool Run(int seconds)
    {
        bool running = true;
        // The &= keeps a false once any frame returns it, while the remaining frames still run,
        // one second of game time each.
        for (int i = 0; i < seconds; i++) running &= Engine.Frame(1);
        return running;
    }

    private static float[] Values(script game)
    {
        return new float[] { game.tiempo3, game.tiempo3Archivo, game.tiempo4, game.tiempo4Archivo, game.tiempo5, game.tiempo5Archivo, game.ayudas, game.ayudasArchivo };
    }

    private int Count(string line)
    {
        // Splitting on the line yields one more piece than it has occurrences: two occurrences
        // give three pieces, so 2.
        return this.output.ToString().Split(line).Length - 1;
    }

    [Fact]
    public void LoadsDefaultsWithNoFileThenWhatGuardarWrote()
    {
        script game = Start();
        Assert.Equal(new float[] { 100, 100, 100, 100, 100, 100, 5, 5 }, Values(game));

        game.tiempo3Archivo = 1;
        game.tiempo4Archivo = 2;
        game.tiempo5Archivo = 3;
        game.ayudasArchivo = 4;
        game.Guardar();
        // A fresh Start reads the file back, so each value and its Archivo copy match what was
        // written.
        Assert.Equal(new float[] { 1, 1, 2, 2, 3, 3, 4, 4 }, Values(Start()));
    }

    [Fact]
    public void UpdateSavesALowerTimeAndAHintChangeOneAFrame()
    {
        script game = Start();
        game.tiempo3 = 50;
        game.tiempo4 = 150;
        game.ayudas = 2;
        Engine.Frame(1);
        // After one frame only the lower tiempo3 has reached its Archivo field; tiempo4 at 150 is
        // above 100, and ayudas reaches ayudasArchivo a frame later.
        Assert.Equal(new float[] { 50, 50, 150, 100, 100, 100, 2, 5 }, Values(game));
        Engine.Frame(1);
        Assert.Equal(new float[] { 50, 50, 150, 100, 100, 100, 2, 2 }, Values(game));

        Assert.Equal(16, new FileInfo(Path.Combine(Application.persistentDataPath, "datos.dat")).Length);
        // The restart loads 100 for tiempo4, since 150 never reached the file.
        Assert.Equal(new float[] { 50, 50, 100, 100, 100, 100, 2, 2 }, Values(Start()));
    }

    [Fact]
    public void RunsWhileTheCheckWaitsAndWithNoNetworkQuitsFiveSecondsAfterItAndChecksAgainAt200()
    {
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0); // takes the request, never answers
        silent.Start();
        ProxyAt(((IPEndPoint)silent.LocalEndpoint).Port);
        Start();
        Assert.True(Run(10));
        // Stopping the listener ends the waiting check; after Wait, four one-second frames run and
        // the fifth returns false.
        silent.Stop();
        Wait();
        Assert.True(Run(4));
        Assert.False(Engine.Frame(1));
        Assert.True(Run(195));
        Wait();
        Assert.True(Run(4));
        Assert.False(Engine.Frame(1));
    }

    [Fact]
    public void WithThePageRunsOnAndChecksAgainAt200()
    {
        Page page = new Page(0);
        ProxyAt(page.Port);
        Start();
        Wait();
        Assert.True(Run(100));
        page.Stop();
        // Game time reaches 200 with the page stopped, so the new check fails and the quit comes
        // five frames after it.
        Assert.True(Run(100));
        Wait();
        Assert.True(Run(4));
        Assert.False(Engine.Frame(1));
    }

    [Fact]
    public void BannerShowsAfterItsLoadAndAfterAFailedOne()
    {
        Start();
        Engine.Frame(1);
        Assert.Equal(1, this.Count(BannerShown));

        Ad.FailLoads = true;
        Start();
        Ad.FailLoads = false;
        Engine.Frame(1);
        // The failed load destroys the banner without showing it; the next frame shows it, the
        // second time in this output.
        Assert.Equal(1, this.Count(BannerShown));
        Assert.Equal(1, this.Count("BannerView YOUR_BANNER_AD_UNIT_ID destroyed"));
        Engine.Frame(1);
        Assert.Equal(2, this.Count(BannerShown));
    }

    [Fact]
    public void InterstitialShowsOnceLoadedAndLoadsAgainAfterItClosesOrFails()
    {
        Ad.FailLoads = true;
        Start();
        Ad.FailLoads = false;
        AdManager.Instance.ShowInterstitial();
        Engine.Frame(1);
        AdManager.Instance.ShowInterstitial();
        // The load failed on the frame before, so nothing is shown and the interstitial is
        // destroyed once.
        Assert.Equal(0, this.Count(InterstitialShown));
        Assert.Equal(1, this.Count("InterstitialAd YOUR_INTERSTITIAL_AD_UNIT_ID destroyed"));

        Engine.Frame(1);
        AdManager.Instance.ShowInterstitial();
        Assert.Equal(1, this.Count(InterstitialShown));
        Engine.Frame(1);
        // Closing the shown ad on this frame destroys it again; the next frame loads it, so a
        // third call shows it.
        Assert.Equal(2, this.Count("InterstitialAd YOUR_INTERSTITIAL_AD_UNIT_ID destroyed"));
        Engine.Frame(1);
        AdManager.Instance.ShowInterstitial();
        Assert.Equal(2, this.Count(InterstitialShown));
    }

    [Fact]
    public void QuitDestroysBannerAndInterstitial()
    {
        Start();
        Application.Quit();
        Assert.False(Engine.Frame(1));
        Assert.Equal(1, this.Count("BannerView YOUR_BANNER_AD_UNIT_ID destroyed"));
        Assert.Equal(1, this.Count("InterstitialAd YOUR_INTERSTITIAL_AD_UNIT_ID destroyed"));
    }
}
