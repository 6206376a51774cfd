/*
 * Checks, one test each, components of the host's scene that no screen drives. A test builds the
 * scene or starts the game, feeds text commands to Do, then compares transforms, camera settings,
 * drawn GUI text or log lines with fixed values. Expected log lines are looked up by index, so
 * other lines may come between them while their order is still checked.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The components no screen uses, as the host's scene holds them.
public class ComponentTests : GameTest
{
    static void Near(Vector3 want, Vector3 got) { Assert.True(Vector3.Distance(want, got) < 0.01f, "want " + want + " got " + got); }

    [Fact]
    public void OrbitCamStartsFromItsAnglesAndTurnsRoundThePlayerWithPitchClamped()
    {
        Scene.Build();
        var cam = Find("orbitCamera").transform;
        cam.eulerAngles = new Vector3(10, 90, 0);
        Do("wait 0.1");   // no mouse: stays at its angles, 10 from the player at (0,1,0)
        Near(new Vector3(10, 90, 0), cam.eulerAngles);
        // With pitch 10 and yaw 90 the camera sits 10 units behind the player along +x and above
        // it: x = −10·cos 10° = −9.848 and y = 1 + 10·sin 10° = 2.736.
        Near(new Vector3(-9.848f, 2.736f, 0), cam.position);
        Do("axis Mouse X 1", "axis Mouse Y 1", "wait 0.1");   // 6 frames: yaw +5, pitch -2.4 each
        // Six frames from yaw 90 and pitch 10 give 90 + 6·5 = 120 and 10 − 6·2.4 = −4.4, which
        // eulerAngles reports as 355.6.
        Near(new Vector3(355.6f, 120, 0), cam.eulerAngles);
        Assert.Equal(10f, Vector3.Distance(cam.position, Find("player").transform.position), 3);
        Do("axis Mouse Y 5", "wait 0.1");
        // 340 is −20 as eulerAngles wraps it: the lowest pitch reached, however large the input.
        Assert.Equal(340f, cam.eulerAngles.x, 2);
        Do("axis Mouse Y -100", "wait 0.1");
        Assert.Equal(80f, cam.eulerAngles.x, 2);
    }

    [Fact]
    public void UIViewportFollowsItsCornersAsTheMainCameraSeesThem()
    {
        StartGame();
        var cam = Find("viewportCamera").GetComponent<Camera>();
        Assert.Equal(new Rect(0.1f, 0.25f, 0.2f, 0.375f).ToString(), cam.rect.ToString());
        Assert.Equal(0.375f, cam.orthographicSize, 3);
        // Only the bottom-right corner moves, to viewport (0.5, 0.125) at depth 10. The left edge
        // stays at 0.1 and the top at 0.25 + 0.375 = 0.625, giving width 0.4 and height 0.5. The
        // orthographic size follows the rect's height both before and after.
        Find("viewportCamera/bottomRight").transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.125f, 10));
        Do("wait 0.1");
        Assert.Equal(new Rect(0.1f, 0.125f, 0.4f, 0.5f).ToString(), cam.rect.ToString());
        Assert.Equal(0.5f, cam.orthographicSize, 3);
    }

    [Fact]
    public void FPSManageRenewsItsLabelEverySecond()
    {
        StartGame();
        // No label exists until a full second has run. The 0.1 s waits give six frames in the
        // orbit test, so the rate is 60 frames per second.
        Do("wait 0.9");
        Assert.DoesNotContain(Engine.GuiDrawn, s => s.Contains("FPS"));
        Do("wait 0.2");
        Assert.Contains("60.00FPS", Engine.GuiDrawn);
    }

    [Fact]
    public void ExampleSendsLevelEventsAfterStartingAnalytics()
    {
        Scene.Build();
        Do("wait 0.1", "gui StartLevel", "gui FinishLevel");
        string[] want = { "Umeng: start app key channel App Store", "Umeng: log on", "Umeng: start level your level name", "Umeng: finish level your level name" };
        var at = want.Select(w => log.IndexOf(w)).ToArray();
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.OrderBy(i => i), at);
    }

    [Fact]
    public void WinModHidesTaskbarFillsScreenAndCloseRestoresAndQuits()
    {
        // user32 prints to the process's own output, so the host runs as its own program.
        List<string> Host(string input)
        {
            // Runs this test assembly through dotnet as the host, with a 1000x800 screen and the
            // test's data folder. The commands go in on standard input, which is then closed so
            // the host reaches its end; the output comes back split into lines.
            var start = new ProcessStartInfo("dotnet", "\"" + typeof(Scene).Assembly.Location + "\" --screen 1000x800 --data \"" + dir + "\"")
            { RedirectStandardInput = true, RedirectStandardOutput = true, StandardInputEncoding = new UTF8Encoding(false) };
            using var host = Process.Start(start);
            host.StandardInput.Write(input);
            host.StandardInput.Close();
            var output = host.StandardOutput.ReadToEnd().Split('\n').ToList();
            host.WaitForExit();
            return output;
        }
        var lines = Host("gui 关闭\nprint main\n");
        string[] want = { "user32: taskbar hidden", "user32: window style 0x1", "user32: window at 0,0 size 1000x800",
            "> gui 关闭", "user32: taskbar shown", "application: quit" };
        var at = want.Select(w => lines.IndexOf(w)).ToArray();
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.OrderBy(i => i), at);
        // The second command never runs: the gui press quits the host before it is read.
        Assert.DoesNotContain("> print main", lines);
        // Any other way out (here the host's quit) shows the taskbar again too.
        lines = Host("quit\n");
        Assert.Equal("user32: taskbar shown", lines.Last(l => l.StartsWith("user32: taskbar")));
    }

    [Fact]
    public void MiAdsPluginReachesTheActivityWithMethodNamesAndIds()
    {
        StartGame();
        Do("call MiAdsPlugin.Initialize", "call MiAdsPlugin.ShowInterstitialAd i1", "call MiAdsPlugin.ShowGameVideoAd g1",
            "call MiAdsPlugin.ShowVideoAd v1", "call MiAdsPlugin.Init", "call MiAdsPlugin.ShowNativeAd n1");
        // The activity gets the interstitial, game video and video calls without their Show
        // prefix, but the native one with it; each id passes on unchanged and in call order.
        Assert.Equal(new[] { "android: Call Initialize", "android: Call InterstitialAd i1", "android: Call GameVideoAd g1",
            "android: Call VideoAd v1", "android: Call Init", "android: Call ShowNativeAd n1" },
            log.Where(l => l.StartsWith("android:")));
    }

    [Fact]
    public void DebugSlidersSetGravityAndJumpForce()
    {
        StartGame("isGuide3=0");
        Do("send mainUIView updateGravityProgress 0.5", "send mainUIView updateSpeed 0.1");
        Assert.Equal(new Vector3(0, -100, 0), Physics.gravity);
        Assert.Equal("-100", Text("mainUIView/gravityLabel"));
        Assert.Equal("1000", Text("mainUIView/speedLabel"));
        Do("tap startView/startButton", "wait 1", "tap mainUIView/clickCollider");
        // Rigidbody.AddForce adds force times fixedDeltaTime and nothing applies gravity, so the
        // jump velocity is read as set: 1000 · 0.02 = 20.
        Assert.Equal(20f, Find("player").GetComponent<Rigidbody>().velocity.y, 2);   // 1000 N for one 0.02 s step
    }
}
