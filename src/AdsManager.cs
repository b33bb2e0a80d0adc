/*
 * Chooses one of three ad sources from a server reply, preloads an ad from it and shows one when
 * asked. Start publishes the component through the static Instance and runs LoadAdsInfo, which
 * sets currentType from the reply and then calls Request to begin loading. TryShow raises
 * timeForShow, and if nothing is ready the flag stays set, so the AdMob load handlers or Update
 * show the ad once it arrives. Clearing the flag after a show keeps it to one showing per request.
 */
using GoogleMobileAds.Api;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {
    public enum AdsType { AdMobInter, AdMobVideo, UnityAds }
    public AdsType currentType;
    public string adsInfoUrl = "http://ads-config.example/getadsinfo.php";
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    private string interId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    private string videoId = "YOUR_ADMOB_VIDEO_UNIT_ID";
    private string gameId = "YOUR_UNITY_ADS_GAME_ID";
    private string platform = "android";

    public bool timeForShow;
    public static AdsManager Instance;

    private void Start() {
        Instance = this;
        StartCoroutine(LoadAdsInfo());
    }

    public IEnumerator LoadAdsInfo() {
        WWW answer = new WWW(adsInfoUrl + "?plat=" + platform);
        yield return answer;
        Debug.LogWarning(answer.text);
        // Any reply other than "1", "2" or "3" leaves currentType at its current value, and a
        // request is still made for that type.
        if (answer.text == "1") {
            currentType = AdsType.AdMobInter;
        }
        else if (answer.text == "2") {
            currentType = AdsType.AdMobVideo;
        }
        else if (answer.text == "3") {
            currentType = AdsType.UnityAds;
        }
        answer.Dispose();
        Request();
        yield break;
    }

    /// <summary>
    /// AdMobInter and AdMobVideo get their own loaders, and every other value goes to Unity Ads.
    /// </summary>
    private void Request() {
        if (currentType == AdsType.AdMobInter)
            RequestInterstitial();
        else if (currentType == AdsType.AdMobVideo)
            RequestRewardBasedVideo();
        else
            RequestUnityAds();
    }


    public void TryShow() {
        timeForShow = true;
        if (currentType == AdsType.AdMobInter && interstitial.IsLoaded()) {
            interstitial.Show();
            timeForShow = false;
        }
        else if (currentType == AdsType.AdMobVideo && rewardBasedVideo.IsLoaded()) {
            rewardBasedVideo.Show();
            timeForShow = false;
        }
        else if (Advertisement.IsReady()) {
            Advertisement.Show();
            timeForShow = false;
        }
    }

    void RequestUnityAds() {
        if (Advertisement.isSupported && !Advertisement.isInitialized) {
            Advertisement.Initialize(gameId);
        }
    }

    /// <summary>
    /// Unity Ads is polled every frame here, since RequestUnityAds registers no load callback that
    /// could show a pending ad.
    /// </summary>
    private void Update() {
        if (currentType == AdsType.UnityAds && timeForShow && Advertisement.IsReady()) {
            Advertisement.Show();
            timeForShow = false;
        }
    }

    private void RequestInterstitial() {
        interstitial = new InterstitialAd(interId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
        interstitial.OnAdLoaded += Interstitial_OnAdLoaded;
        // Closing an interstitial builds and loads a new one, so a fresh ad is waiting for the
        // next TryShow.
        interstitial.OnAdClosed += (sender, e) => RequestInterstitial();
    }

    private void Interstitial_OnAdLoaded(object sender, System.EventArgs e) {
        if (currentType == AdsType.AdMobInter && timeForShow) {
            timeForShow = false;
            interstitial.Show();
        }
    }

    private void RequestRewardBasedVideo() {
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, videoId);
        this.rewardBasedVideo.OnAdLoaded += RewardBasedVideo_OnAdLoaded;
        // The closed video is reloaded with the same request and unit id.
        this.rewardBasedVideo.OnAdClosed += (sender, e) => rewardBasedVideo.LoadAd(request, videoId);
    }

    private void RewardBasedVideo_OnAdLoaded(object sender, System.EventArgs e) {
        if (currentType == AdsType.AdMobVideo && timeForShow) {
            timeForShow = false;
            rewardBasedVideo.Show();
        }
    }
}
