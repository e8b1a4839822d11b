/*
 * Drives a Scene through typed commands and checks the returned state line or the stub objects
 * behind it. xUnit makes a new instance per test, so each test gets its own free-edition scene
 * without the internet check, and theories replace it with their own. Shown cuts the screen list
 * out of the state, Playing reads one pad's AudioSource flags, and Answer serves one HTTP reply on
 * loopback.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class JobTests
{
    Scene scene = new Scene(false, false, null);

    void Run(params string[] commands)
    {
        foreach (string command in commands)
            scene.Command(command);
    }

    string Shown(string command)
    {
        string state = scene.Command(command);
        // Skips the seven characters of "shown: " and stops at the first " |": "shown:
        // SplashContainer | ads 0" gives SplashContainer.
        return state.Substring(7, state.IndexOf(" |") - 7);
    }

    bool[] Playing(int drum)
    {
        return scene.Drums[drum].GetComponents<AudioSource>().Select(s => s.isPlaying).ToArray();
    }

    [Fact]
    public void ScreensOpenAndBackReturnsToSplash()
    {
        Assert.Equal("MainContainer Tutorial step 1", Shown("tap Run"));
        Assert.Equal("SplashContainer", Shown("tap Back"));
        Assert.Equal("SettingsContainer", Shown("tap Settings"));
        Assert.Equal("SplashContainer", Shown("tap BackSettings"));
    }

    [Fact]
    public void EscapeReturnsToSplashAndOnlyThereOpensExitDialog()
    {
        Run("tap Run");
        Assert.Equal("SplashContainer", Shown("key escape"));
        Run("tap Settings");
        Assert.Equal("SplashContainer", Shown("key escape"));
        // The first Escape leaves settings for splash; the next, on splash, opens the dialog
        // beside it.
        Assert.Equal("SplashContainer ExitContainer", Shown("key escape"));
    }

    [Fact]
    public void ExitDialogNoClosesItAndYesQuits()
    {
        Run("key escape");
        Assert.Equal("SplashContainer", Shown("tap No"));
        Run("key escape", "tap Yes");
        Assert.True(Application.QuitCalled);
    }

    [Theory]
    [InlineData(false, 3)]
    [InlineData(true, 0)]
    public void FreeEditionShowsAdsOnRunSettingsAndExit(bool pro, int ads)
    {
        scene = new Scene(pro, false, null);
        Run("tap Run", "tap Back", "tap Settings", "tap BackSettings", "key escape");
        Assert.Equal(ads, AdsManager.Instance.Shown);
    }

    [Fact]
    public void TutorialStepsThroughAndRestartsOnEachEntry()
    {
        Run("tap Run");
        Assert.Equal("MainContainer Tutorial step 2", Shown("tap TutorialContainer"));
        Assert.Equal("MainContainer", Shown("tap TutorialContainer"));
        Run("tap Back");
        Assert.Equal("MainContainer Tutorial step 1", Shown("tap Run"));
    }

    [Fact]
    public void DrumHitsOverlapRestartTheFirstWhenAllBusyAndStepTextures()
    {
        Run("tap Run", "tap Snare");
        Assert.EndsWith("SnareHit | HiHatIdle", scene.Command("tap Snare"));
        Assert.Equal(new[] { true, true, false }, Playing(1));
        // With three sources busy the fourth hit is expected to restart the first; 0.1 s later the
        // other two, each 0.2 s long, end while the first still plays.
        Run("tap Snare", "wait 0.1", "tap Snare");
        Assert.EndsWith("SnareIdle | HiHatIdle", scene.Command("wait 0.1"));
        Assert.Equal(new[] { true, false, false }, Playing(1));
    }

    [Fact]
    public void RecordTakesWhatTheListenerHears()
    {
        Run("tap Run");
        Assert.Contains("recording yes | take 0.00 s | play PlayIdle | record grey", scene.Command("tap Record"));
        Run("tap Kick", "wait 0.5");
        // 0.53 s matches 32 frames of 1/60 s: one for tap Kick, 30 for wait 0.5 and one for this
        // tap.
        Assert.Contains("recording no | take 0.53 s | play PlayIdle | record white", scene.Command("tap Record"));
        // The take is stereo, so each mono kick sample appears twice; the 1600 skipped values are
        // one frame's block (2 × 800) and 19200 covers the kick's 9600 samples.
        Assert.Equal(scene.Drums[0].clip.data.SelectMany(x => new[] { x, x }), scene.Menu.GetComponent<AudioSource>().clip.data.Skip(1600).Take(19200));
    }

    [Fact]
    public void PlayPlaysTheTakeUntilStoppedOrEnded()
    {
        Run("tap Run", "tap Play");
        Assert.False(scene.Menu.GetComponent<AudioSource>().isPlaying);
        Run("tap Record", "wait 0.2", "tap Record");
        Assert.Contains("play PlayPlaying", scene.Command("tap Play"));
        Assert.Contains("play PlayIdle", scene.Command("tap Play"));
        Run("tap Play");
        // wait 0.3 outlasts the take recorded over wait 0.2, so playback ends on its own.
        Assert.Contains("play PlayIdle", scene.Command("wait 0.3"));
    }

    [Fact]
    public void BackEndsRecordingStopsPlaybackAndShowsSplash()
    {
        Run("tap Run", "tap Record", "wait 0.2", "tap Record", "tap Play", "tap Record");
        // The last tap Record starts a new take that tap Back is expected to end one frame later:
        // 1/60 s prints as 0.02.
        Assert.StartsWith("shown: SplashContainer | ads 1 | recording no | take 0.02 s | play PlayIdle | record white", scene.Command("tap Back"));
    }

    [Theory]
    [InlineData(299, false)]
    [InlineData(500, true)]
    public void InternetCheckOpensDialogUnlessAnswered2xx(int status, bool dialog)
    {
        // Port 0 lets the system pick a free port, which LocalEndpoint then puts in the URI.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        Task.Run(() => Answer(server, status));
        scene = new Scene(false, true, "http://" + server.LocalEndpoint + "/");
        // 299 is the last 2xx code and counts as answered; 500 opens the dialog.
        Assert.Equal(dialog, scene.State().Contains("InetContainer"));
        Run("tap InetExit");
        Assert.Equal(dialog, Application.QuitCalled);
        server.Stop();
    }

    static void Answer(TcpListener server, int status)
    {
        using (TcpClient client = server.AcceptTcpClient())
        using (StreamWriter writer = new StreamWriter(client.GetStream()))
        {
            // Reads only the request line before answering; Content-Length: 0 lets the client
            // finish without waiting for a body, and disposing the writer flushes the reply.
            new StreamReader(client.GetStream()).ReadLine();
            writer.Write("HTTP/1.1 " + status + " X\r\nContent-Length: 0\r\n\r\n");
        }
    }
}
