// Stand-in for the Unity engine, which can't run here: only what AdsManager uses.
using System;
using System.Collections;
using System.Net.Http;

namespace UnityEngine {
    public class MonoBehaviour {
        // Runs the coroutine to its end at once.
        public void StartCoroutine(IEnumerator routine) {
            while (routine.MoveNext()) { }
        }
    }

    public static class Debug {
        public static void LogWarning(object message) {
            Console.WriteLine(message);
        }
    }

    // A real HTTP GET of the address; on any failure text is "", as in Unity.
    public class WWW : IDisposable {
        public string text = "";

        public WWW(string url) {
            try {
                text = new HttpClient().GetStringAsync(url).Result;
            }
            catch { }
        }

        public void Dispose() { }
    }
}
