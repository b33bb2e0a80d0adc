/*
 * Serves a fixed HTTP reply on a loopback port, drives AdsManager as Unity would, and captures
 * console output to find which ad was shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine.Advertisements;
using Xunit;

public class AdsManagerTests {
    /// <summary>
    /// The Inspector type is the reply modulo 3, so reply "3" gives type 0 and reply "1" gives type
    /// 1.
    /// </summary>
    [Theory]
    [InlineData("1", "AdMob interstitial")]
    [InlineData("2", "AdMob rewarded video")]
    [InlineData("3", "Unity Ads")]
    public void ReplyPicksTheAdThatShowsOnce(string reply, string ad) {
        // An Inspector type that the reply does not pick.
        Assert.StartsWith(ad, Shown(reply, (AdsManager.AdsType)(int.Parse(reply) % 3)));
    }

    /// <summary>
    /// The trailing newline makes the reply differ from "3".
    /// </summary>
    [Fact]
    public void ReplyNotExactlyOneTwoOrThreeKeepsTheInspectorType() {
        Assert.StartsWith("AdMob rewarded video", Shown("3\n", AdsManager.AdsType.AdMobVideo));
    }

    // Does Unity's part, the reply served on 127.0.0.1, calling TryShow twice; returns the ad shown.
    static string Shown(string reply, AdsManager.AdsType inspectorType) {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint when the
        // address is built.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Only one connection is accepted, so a second request would get no reply.
        listener.AcceptTcpClientAsync().ContinueWith(t => {
            using (var stream = t.Result.GetStream()) {
                var reader = new StreamReader(stream);
                // Skips the request up to the blank line that ends its headers, or up to the end
                // of the stream.
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                // Content-Length is reply.Length, which matches the byte count only because the
                // reply is ASCII.
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n" + reply));
            }
        });
        var output = new StringWriter();
        Console.SetOut(output);
        // Advertisement is static, so its state would otherwise carry over from an earlier test
        // case.
        Advertisement.isInitialized = false;
        var manager = new AdsManager { currentType = inspectorType,
            adsInfoUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/getadsinfo.php" };
        Example.Send(manager, "Start");
        AdsManager.Instance.TryShow();
        for (int frame = 0; frame < 40; frame++) {
            // Frame 30 is about 1.5 seconds in, well after the stubs' half-second loads.
            if (frame == 30)
                AdsManager.Instance.TryShow();
            Example.Send(manager, "Update");
            Thread.Sleep(50);
        }
        listener.Stop();
        var shown = output.ToString().Split('\n').Where(line => line.Contains(" shown"));
        // Two showings that are all alike prove the same ad type was used both times.
        Assert.Equal(2, shown.Count());
        return Assert.Single(shown.Distinct());
    }
}
