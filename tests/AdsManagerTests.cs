using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine.Advertisements;
using Xunit;

public class AdsManagerTests {
    [Theory]
    [InlineData("1", true, "AdMob interstitial")]
    [InlineData("1", false, "AdMob interstitial")]
    [InlineData("2", true, "AdMob rewarded video")]
    [InlineData("2", false, "AdMob rewarded video")]
    [InlineData("3", true, "Unity Ads")]
    [InlineData("3", false, "Unity Ads")]
    public void ReplyPicksTheAdThatShowsOnce(string reply, bool showBeforeLoad, string ad) {
        // The Inspector type is one the reply does not pick, so only the reply can pick the ad.
        Assert.StartsWith(ad, Shown(reply, (AdsManager.AdsType)(int.Parse(reply) % 3), showBeforeLoad));
    }

    [Fact]
    public void ReplyNotExactlyOneTwoOrThreeKeepsTheInspectorType() {
        Assert.StartsWith("AdMob rewarded video", Shown("3\n", AdsManager.AdsType.AdMobVideo, true));
    }

    // Does Unity's part as the example does, the reply served on 127.0.0.1; returns the one ad shown.
    static string Shown(string reply, AdsManager.AdsType inspectorType, bool showBeforeLoad) {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        listener.AcceptTcpClientAsync().ContinueWith(t => {
            using (var stream = t.Result.GetStream()) {
                var reader = new StreamReader(stream);
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n" + reply));
            }
        });
        var output = new StringWriter();
        Console.SetOut(output);
        Advertisement.isInitialized = false; // each run starts as a new game would
        var manager = new AdsManager { currentType = inspectorType,
            adsInfoUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/getadsinfo.php" };
        Example.Send(manager, "Start");
        if (!showBeforeLoad) {
            Thread.Sleep(1000);
        }
        AdsManager.Instance.TryShow();
        for (int frame = 0; frame < 20; frame++) {
            Example.Send(manager, "Update");
            Thread.Sleep(50);
        }
        listener.Stop();
        return Assert.Single(output.ToString().Split('\n'), line => line.Contains(" shown"));
    }
}
