// Does Unity's part for AdsManager, against the ads config address given as argument (see README).
using System.Reflection;
using System.Threading;

public static class Example {
    public static void Main(string[] args) {
        var manager = new AdsManager { adsInfoUrl = args[0] };
        Send(manager, "Start");
        AdsManager.Instance.TryShow();
        for (int frame = 0; frame < 60; frame++) {
            Send(manager, "Update");
            Thread.Sleep(50);
        }
    }

    // Calls one of AdsManager's private messages, as Unity does.
    public static void Send(AdsManager manager, string message) {
        typeof(AdsManager).GetMethod(message, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);
    }
}
