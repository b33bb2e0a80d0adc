// Stand-ins for the AdMob SDK and Unity Ads, whose ad services can't be had here: only what AdsManager
// calls. An ad loads half a second after it is asked for, on another thread; Show prints one line.
using System;
using System.Threading.Tasks;

/// <summary>
/// Show does nothing until a load has finished, and it clears the flag before printing, so each
/// Load gives at most one showing; Advertisement.Show starts the next load at once.
/// </summary>
public class StandInAd {
    public string name;
    private bool loaded;
    public event EventHandler OnAdLoaded;
    public event EventHandler OnAdClosed;

    public void Load() {
        Task.Delay(500).ContinueWith(t => {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        });
    }

    public bool IsLoaded() {
        return loaded;
    }

    public void Show() {
        if (loaded) {
            loaded = false;
            Console.WriteLine(name + " shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace GoogleMobileAds.Api {
    public class AdRequest {
        public class Builder {
            public AdRequest Build() {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd : StandInAd {
        public InterstitialAd(string unitId) {
            name = "AdMob interstitial for " + unitId;
        }

        public void LoadAd(AdRequest request) {
            Load();
        }
    }

    public class RewardBasedVideoAd : StandInAd {
        public static RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public void LoadAd(AdRequest request, string unitId) {
            name = "AdMob rewarded video for " + unitId;
            Load();
        }
    }
}

namespace UnityEngine.Advertisements {
    public static class Advertisement {
        /// <summary>
        /// Fixed at true here, whereas in Unity it depends on the platform.
        /// </summary>
        public static bool isSupported = true;
        public static bool isInitialized;
        private static StandInAd ad = new StandInAd();

        public static void Initialize(string gameId) {
            isInitialized = true;
            ad.name = "Unity Ads video for " + gameId;
            ad.Load();
        }

        public static bool IsReady() {
            return isInitialized && ad.IsLoaded();
        }

        public static void Show() {
            ad.Show();
            ad.Load();
        }
    }
}
