/*
 * Manages interstitial and rewarded video ads through the Google Mobile Ads API. On Start it
 * downloads a comma-separated key:value list from a configuration server and takes the Android
 * interstitial and video unit ids from it. Only after that does it build the ad state objects, so
 * until the request ends the component sits in a no-ads state. Interstitial and video behaviour is
 * switched by replacing a state object, either a no-op variant or a live one. The component
 * re-raises each state's events through its own public delegates. The level counter and current
 * interstitial rate live in the persisted BririVex profile, and every write to them saves the
 * profile.
 */
using UnityEngine;
using System;
using System.Collections;
using GoogleMobileAds.Api;
using System.Collections.Generic;
using FenneRa.Profiles;

namespace FenneRa.Ads
{
    public class AdMob : MonoBehaviour
    {
        /// <summary>
        /// Request joins this with serverIp to build the configuration URL.
        /// </summary>
        private static string packageName = "com.example.app";

        private static string serverIp = "http://ads-config.example";

        /// <summary>
        /// Selects the ".debug" variant of the configuration URL in Request. Being private and not
        /// serialized by Unity, it can only be changed in code.
        /// </summary>
        private bool DEBUG_MODE = false;

        [HeaderAttribute("ADS ID")]
        [Tooltip("Id for interstitial ads used on Android platform.")]
        public string androidInterstitialId = string.Empty;

        [Tooltip("Id for video ads used on Android platform.")]
        public string androidVideoId = string.Empty;

        [Tooltip("Id for interstitial ads used on IOS platform.")]
        public string IOSInterstitialId = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";

        [Tooltip("Id for video ads used on IOS platform.")]
        public string IOSVideoId = "YOUR_IOS_VIDEO_AD_UNIT_ID";


        [HeaderAttribute("TEST DEVICES")]
        [Tooltip("The list of test devices unique id to use while testing the game in development mode under Android.")]
        public string[] androidTestDevicesID;

        [Tooltip("The list of test devices unique id to use while testing the game in development mode under IOS.")]
        public string[] iosTestDevicesID;


        [HeaderAttribute("CROSS LEVEL INTERSTITIAL SETTINGS")]
        [Tooltip("The amount of levels a user should play to show the next interstitial.")]
        public int interstitialLevelRate = 1;

        [Tooltip("Should the number of levels to show the interstitial after be random?")]
        public bool randomInterstitialRate = false;

        [Tooltip("The minimum amount of levels a user should play to show the next interstitial if the random rate is enabled.")]
        public int minInterstitialLevelRate = 1;

        [Tooltip("The maximum amount of levels a user should play to show the next interstitial if the random rate is enabled.")]
        public int maxInterstitialLevelRate = 2;

        [Tooltip("The minimum number of seconds to show the next interstitial. Used to prevent too oftern interstitial appearance.")]
        public float minInterstitialCooldown = 60.0f;

        /// <summary>
        /// Raised when the live interstitial reports opening or closing. A null delegate is simply
        /// skipped.
        /// </summary>
        public OnInterstitialOpeningDelegate OnInterstitialOpening;
        public OnInterstitialClosedDelegate OnInterstitialClosed;

        /// <summary>
        /// Video delegates are invoked from the component's Update, not from inside the SDK
        /// callbacks.
        /// </summary>
        public OnVideoOpeningDelegate OnVideoOpening;
        public OnVideoClosedDelegate OnVideoClosed;

        public OnVideoLoadedDelegate     OnVideoLoaded;
        public OnVideoRewardedDelegate   OnVideoRewarded;

        /// <summary>
        /// Time.time of the last successful show. It starts at 0, so with a 60 second cooldown a
        /// cross-level interstitial requested 45 seconds after startup is refused.
        /// </summary>
        private float lastInterstitialShowTime;

        /// <summary>
        /// Base for the interstitial strategy. A subclass decides whether ads can be shown and how.
        /// The protected handlers forward the ad's events to the state's own delegates, which
        /// InitAds connects to the component.
        /// </summary>
        private abstract class AdMobState
        {
            public OnInterstitialOpeningDelegate OnInterstitialOpening;
            public OnInterstitialClosedDelegate OnInterstitialClosed;

            public abstract bool ShowInterstitial();
            public abstract bool canShowAds { get; }

            protected void OnInterstitialAdOpening(object sender, EventArgs args)
            {
                if (OnInterstitialOpening != null)
                {
                    OnInterstitialOpening();
                }
            }

            protected void OnInterstitialAdClosed(object sender, EventArgs args)
            {
                if (OnInterstitialClosed != null)
                {
                    OnInterstitialClosed();
                }
            }

            public delegate void OnInterstitialClosedDelegate();
            public delegate void OnInterstitialOpeningDelegate();
        }

        /// <summary>
        /// Used before the server reply arrives, on platforms other than Android and iOS, when the
        /// profile has ads turned off, and after DisableAdsInGame. It never shows anything and
        /// never raises events.
        /// </summary>
        private class NoAdsAdMobState : AdMobState
        {
            public NoAdsAdMobState()
            {
            }

            public override bool ShowInterstitial()
            {
                return false;
            }

            public override bool canShowAds
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Live strategy that owns one InterstitialAd and keeps it loaded. The constructor starts
        /// the first load, and every close requests a fresh ad.
        /// </summary>
        private class ShowAdsAdMobState : AdMobState
        {
            InterstitialAd interstitial;

            string[] testDevicesID;

            public ShowAdsAdMobState(string interstitialId, string[] testDevicesID)
            {
                this.testDevicesID = testDevicesID;
                InitInterstitial(interstitialId);
            }

            private void InitInterstitial(string interstitialId)
            {
                interstitial = new InterstitialAd(interstitialId);

                // Multicast handlers run in subscription order. On close, listeners are told
                // before RequestNewInterstitial starts the next load.
                interstitial.OnAdOpening += OnInterstitialAdOpening;
                interstitial.OnAdClosed += OnInterstitialAdClosed;
                interstitial.OnAdClosed += RequestNewInterstitial;

                ReloadInterstitial();
            }

            private void ReloadInterstitial()
            {
                AdRequest request = CreateAdRequest();
                interstitial.LoadAd(request);
            }

            private AdRequest CreateAdRequest()
            {
                AdRequest.Builder builder = new AdRequest.Builder();
                // Every request carries the platform's test device ids, so each reload is made the
                // same way.
                foreach (string testDeviceID in testDevicesID)
                {
                    builder.AddTestDevice(testDeviceID);
                }

                return builder.Build();
            }

            /// <summary>
            /// When the ad has not finished loading this returns false and nothing is queued. The
            /// caller has to try again later.
            /// </summary>
            public override bool ShowInterstitial()
            {
                if (interstitial.IsLoaded())
                {
                    interstitial.Show();
                    return true;
                }
                else
                {
                    return false;
                }
            }

            private void RequestNewInterstitial(object sender, System.EventArgs args)
            {
                ReloadInterstitial();
            }

            public override bool canShowAds
            {
                get { return true; }
            }
        }

        /// <summary>
        /// Starting in the no-ads state means running and both show methods just return false
        /// before Request finishes.
        /// </summary>
        private AdMobState state = new NoAdsAdMobState();

        private void Start()
        {
            // Ad states are created only at the end of this coroutine, after the server replies or
            // fails.
            StartCoroutine(Request());

            // On a first launch the stored rate is still 0 from a fresh AdMobSettings, so a real
            // rate is chosen here. Later launches reuse the saved rate.
            if (BririVex.main.firstLaunch)
            {
                UpdateCurrentInterstitialRate();
            }
        }
        /// <summary>
        /// Downloads the configuration, parses it and then creates both ad states. The reply is
        /// split on commas and each entry on colons, and only the first two parts are used. For
        /// example, "inter:abc,video:xyz" sets the Android interstitial id to abc and the video id
        /// to xyz. An entry without a colon, or with another key, is skipped.
        /// </summary>
        public IEnumerator Request()
        {
            WWW theServerRequest;
            if (DEBUG_MODE)
            {
                theServerRequest = new WWW(serverIp + "/ads/ads." + packageName + ".debug.php");
            }
            else
            {
                theServerRequest = new WWW(serverIp + "/ads/ads." + packageName + ".php");
            }

            // Suspends the coroutine until the download finishes or fails.
            yield return theServerRequest;

            // Cleared before parsing, so an error, an empty reply or a reply without these keys
            // leaves the Android ids empty.
            androidInterstitialId = string.Empty;
            androidVideoId = string.Empty;

            if (theServerRequest.error == null)
            {
                string requestText = theServerRequest.text;
                if (!string.IsNullOrEmpty(requestText))
                {
                    // Any exception while parsing is caught and ignored. Ids parsed before it keep
                    // their values.
                    try
                    {
                        string[] adsSettings = requestText.Split(',');
                        if (adsSettings.Length > 0)
                        {
                            for (int i = 0; i < adsSettings.Length; ++i)
                            {
                                string[] keyAndValue = adsSettings[i].Split(':');
                                if (keyAndValue.Length > 1)
                                {
                                    string key = keyAndValue[0];
                                    string value = keyAndValue[1];

                                    if (key.Equals("inter"))
                                    {
                                        androidInterstitialId = value;
                                    }
                                    else if (key.Equals("video"))
                                    {
                                        androidVideoId = value;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // The analytics event is sent only when the reply supplied an interstitial id.
                if (!string.IsNullOrEmpty(androidInterstitialId))
                {
                    UnityEngine.Analytics.Analytics.CustomEvent("flex_ads", new Dictionary<string, object>
                    {
                        { "dummy", 1}
                    });
                }
            }
        
            // This runs whether or not the request succeeded, so both states are always created,
            // possibly with empty Android ids.
            InitAds();
            InitRewardVideo();
        }

        /// <summary>
        /// True only while a live interstitial state is installed. It says nothing about whether an
        /// ad is loaded.
        /// </summary>
        public bool running
        {
            get { return state.canShowAds; }
        }

        /// <summary>
        /// Base for the rewarded video strategy. The component calls Update every frame, which lets
        /// a subclass raise its events from the frame loop.
        /// </summary>
        private abstract class RewardVideoState
        {
            public OnVideoOpeningDelegate OnVideoOpening;   
            public OnVideoClosedDelegate OnVideoClosed;

            public OnVideoLoadedDelegate OnVideoLoaded;
            public OnVideoRewardedDelegate OnVideoRewarded;

            public virtual void Update()
            {
            }

            public abstract bool ShowRewardVideo();
            public abstract bool rewardVideoAdReady { get; }

            protected void OnVideoAdOpening()
            {
                if (OnVideoOpening != null)
                {
                    OnVideoOpening();
                }
            }

            protected void OnVideoAdClosed()
            {
                if (OnVideoClosed != null)
                {
                    OnVideoClosed();
                }
            }

            protected void OnVideoAdLoaded()
            {
                if (OnVideoLoaded != null)
                {
                    OnVideoLoaded();
                }
            }

            protected void OnVideoAdRewarded()
            {
                if (OnVideoRewarded != null)
                {
                    OnVideoRewarded();
                }
            }

            public delegate void OnVideoClosedDelegate();
            public delegate void OnVideoLoadedDelegate();
            public delegate void OnVideoOpeningDelegate();
            public delegate void OnVideoRewardedDelegate();
        }

        private class NoRewardVideoState : RewardVideoState
        {
            public NoRewardVideoState()
            {
            }

            public override bool ShowRewardVideo()
            {
                return false;
            }

            public override bool rewardVideoAdReady
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Live strategy built on the RewardBasedVideoAd instance. SDK callbacks only set flags
        /// under callbackFlagsLock. Update then turns each flag into one delegate call and clears
        /// it, and a close also requests the next video.
        /// </summary>
        private class ShowRewardVideoState : RewardVideoState
        {
            RewardBasedVideoAd rewardBasedVideo;

            string videoId;
            string[] testDevicesID;

            bool callOnAdRewarded = false;
            bool callOnAdLoaded = false;
            bool callOnAdOpening = false;
            bool callOnAdClosed = false;

            /// <summary>
            /// Guards the four flags shared between the SDK callbacks and Update.
            /// </summary>
            object callbackFlagsLock = new object();

            public ShowRewardVideoState(string videoId, string[] testDevicesID)
            {
                this.videoId = videoId;
                this.testDevicesID = testDevicesID;

                InitVideo();
            }

            private void InitVideo()
            {
                rewardBasedVideo = RewardBasedVideoAd.Instance;
                rewardBasedVideo.OnAdRewarded  += (object s, Reward r)     => SetFlag(out callOnAdRewarded);
                rewardBasedVideo.OnAdLoaded    += (object s, EventArgs a) =>  SetFlag(out callOnAdLoaded);
                rewardBasedVideo.OnAdOpening   += (object s, EventArgs a) => SetFlag(out callOnAdOpening);
                rewardBasedVideo.OnAdClosed    += (object s, EventArgs a) => SetFlag(out callOnAdClosed);

                ReloadVideo();
            }

            /// <summary>
            /// The out parameter writes straight into the field named at the call, so one helper
            /// serves all four flags.
            /// </summary>
            private void SetFlag(out bool flag)
            {
                lock (callbackFlagsLock)
                {
                    flag = true;
                }
            }

            /// <summary>
            /// Events that arrived since the last frame are raised in a fixed order: rewarded,
            /// loaded, opening, closed. The delegates run while the lock is held. An event that
            /// fires twice between frames is raised only once.
            /// </summary>
            public override void Update()
            {
                lock (callbackFlagsLock)
                {
                    if (callOnAdRewarded)
                    {
                        OnVideoAdRewarded();
                        callOnAdRewarded = false;
                    }

                    if (callOnAdLoaded)
                    {
                        OnVideoAdLoaded();
                        callOnAdLoaded = false;
                    }

                    if (callOnAdOpening)
                    {
                        OnVideoAdOpening();
                        callOnAdOpening = false;
                    }

                    if (callOnAdClosed)
                    {
                        OnVideoAdClosed();
                        callOnAdClosed = false;

                        // The next video is requested right after a close, so rewardVideoAdReady
                        // becomes true again once that load finishes.
                        ReloadVideo();
                    }
                }
            }

            private void ReloadVideo()
            {
                AdRequest request = CreateAdRequest();
                rewardBasedVideo.LoadAd(request, videoId);
            }

            private AdRequest CreateAdRequest()
            {
                AdRequest.Builder builder = new AdRequest.Builder();
                foreach (string testDeviceID in testDevicesID)
                {
                    builder.AddTestDevice(testDeviceID);
                }

                return builder.Build();
            }

            public override bool ShowRewardVideo()
            {
                if (RewardBasedVideoAd.Instance.IsLoaded())
                {
                    RewardBasedVideoAd.Instance.Show();
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public override bool rewardVideoAdReady
            {
                get { return RewardBasedVideoAd.Instance.IsLoaded(); }
            }
        }

        /// <summary>
        /// Null until Request completes. The public wrappers check for null so they return false
        /// before then.
        /// </summary>
        private RewardVideoState rewardVideo;

        /// <summary>
        /// Without this per-frame call, no video event would ever reach listeners.
        /// </summary>
        private void Update()
        {
            if (rewardVideo != null)
            {
                rewardVideo.Update();
            }
        }

        /// <summary>
        /// Picks the interstitial strategy from the saved showAds flag and the platform, then
        /// connects the state's events to the component's forwarders. It is called once, from
        /// Request.
        /// </summary>
        private void InitAds()
        {
            if (BririVex.main.adMobSettings.showAds)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    state = new ShowAdsAdMobState(androidInterstitialId, androidTestDevicesID);
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    state = new ShowAdsAdMobState(IOSInterstitialId, iosTestDevicesID);
                }
                else
                {
                    state = new NoAdsAdMobState();
                }
            }
            else
            {
                state = new NoAdsAdMobState();
            }

            // A state installed later by DisableAdsInGame is not connected, but a no-ads state
            // never raises these events.
            state.OnInterstitialOpening += OnInterstitialAdOpening;
            state.OnInterstitialClosed += OnInterstitialAdClosed;
        }

        /// <summary>
        /// Video ads ignore the saved showAds flag, so rewarded videos stay available after
        /// DisableAdsInGame.
        /// </summary>
        private void InitRewardVideo()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                rewardVideo = new ShowRewardVideoState(androidVideoId, androidTestDevicesID);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                rewardVideo = new ShowRewardVideoState(IOSVideoId, iosTestDevicesID);
            }
            else
            {
                rewardVideo = new NoRewardVideoState();
            }

            rewardVideo.OnVideoLoaded   += OnVideoAdLoaded;
            rewardVideo.OnVideoOpening += OnVideoAdOpening;
            rewardVideo.OnVideoClosed   += OnVideoAdClosed;
            rewardVideo.OnVideoRewarded += OnVideoAdRewarded;
        }

        /// <summary>
        /// The forwarders read the public delegates at call time, so listeners may be set or
        /// replaced at any point.
        /// </summary>
        private void OnInterstitialAdOpening()
        {
            if (OnInterstitialOpening != null)
            {
                OnInterstitialOpening();
            }
        }

        private void OnInterstitialAdClosed()
        {
            if (OnInterstitialClosed != null)
            {
                OnInterstitialClosed();
            }
        }

        private void OnVideoAdOpening()
        {
            if (OnVideoOpening != null)
            {
                OnVideoOpening();
            }
        }

        private void OnVideoAdClosed()
        {
            if (OnVideoClosed != null)
            {
                OnVideoClosed();
            }
        }
        
        private void OnVideoAdLoaded()
        {
            if (OnVideoLoaded != null)
            {
                OnVideoLoaded();
            }
        }

        private void OnVideoAdRewarded()
        {
            if (OnVideoRewarded != null)
            {
                OnVideoRewarded();
            }
        }

        /// <summary>
        /// Shows an interstitial regardless of level count and cooldown. On success it restarts the
        /// cooldown clock.
        /// </summary>
        public bool ShowInterstitialNow()
        {
            if (state.ShowInterstitial())
            {
                lastInterstitialShowTime = Time.time;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Call once per finished level. The counter is incremented and saved before any check, so
        /// levels keep adding up during the cooldown. With rate 3 and cooldown 60, levels 1 and 2
        /// return false. Level 3 shows only if 60 seconds have passed since the last show;
        /// otherwise levels 4, 5 and so on each try again.
        /// </summary>
        public bool ShowCrossLevelInterstitial()
        {
            ++totalLevelsPassedAfterLastInterstitial;

            if (Time.time - lastInterstitialShowTime < minInterstitialCooldown)
            {
                return false;
            }

            if (totalLevelsPassedAfterLastInterstitial < currentInterstitialRate)
            {
                return false;
            }

            if (!ShowInterstitialNow())
            {
                return false;
            }
            
            // The reset and a new rate happen only after a successful show. If the ad was not
            // loaded, the next level tries again.
            totalLevelsPassedAfterLastInterstitial = 0;

            UpdateCurrentInterstitialRate();
            return true;
        }

        /// <summary>
        /// Every set saves the whole profile, so the increment in ShowCrossLevelInterstitial writes
        /// to disk once per call.
        /// </summary>
        protected int totalLevelsPassedAfterLastInterstitial
        {
            get { return BririVex.main.adMobSettings.totalLevelsPassedAfterLastInterstitial; }
            set
            {
                BririVex.main.adMobSettings.totalLevelsPassedAfterLastInterstitial = value;
                BririVex.main.Save();
            }
        }

        /// <summary>
        /// Zero on a fresh profile until UpdateCurrentInterstitialRate runs. Every set also saves
        /// the profile.
        /// </summary>
        protected int currentInterstitialRate
        {
            get { return BririVex.main.adMobSettings.currentInterstitialRate; }
            set
            {
                BririVex.main.adMobSettings.currentInterstitialRate = value;
                BririVex.main.Save();
            }
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, hence the + 1. For example, min 1 and
        /// max 2 give either 1 or 2.
        /// </summary>
        private void UpdateCurrentInterstitialRate()
        {
            currentInterstitialRate = interstitialLevelRate;
            if (randomInterstitialRate)
            {
                currentInterstitialRate = UnityEngine.Random.Range(minInterstitialLevelRate, maxInterstitialLevelRate + 1);
            }
        }

        /// <summary>
        /// False while the video state is missing or its ad has not loaded.
        /// </summary>
        public bool rewardVideoAdReady
        {
            get
            {
                return rewardVideo != null && rewardVideo.rewardVideoAdReady;
            }
        }

        /// <summary>
        /// True only when a loaded video started. The reward arrives later through OnVideoRewarded.
        /// </summary>
        public bool ShowRewardVideo()
        {
            return rewardVideo != null && rewardVideo.ShowRewardVideo();
        }

        /// <summary>
        /// Saves the opt-out, so InitAds picks the no-ads state on later launches, and swaps the
        /// state now for the current session.
        /// </summary>
        public void DisableAdsInGame()
        {
            BririVex.main.adMobSettings.showAds = false;
            BririVex.main.Save();

            state = new NoAdsAdMobState();
        }
   
        /// <summary>
        /// Runs in the Editor when Inspector values change. It keeps the rates at 1 or more, max at
        /// least min, and the cooldown non-negative, so Random.Range always receives a valid range.
        /// </summary>
        private void OnValidate()
        {
            if (interstitialLevelRate <= 0)
            {
                interstitialLevelRate = 1;
            }
            
            if (minInterstitialLevelRate <= 0)
            {
                minInterstitialLevelRate = 1;
            }
            if (maxInterstitialLevelRate < minInterstitialLevelRate)
            {
                maxInterstitialLevelRate = minInterstitialLevelRate;
            }
            
            if (minInterstitialCooldown < 0)
            {
                minInterstitialCooldown = 0;
            }
        }

        public delegate void OnInterstitialOpeningDelegate();
        public delegate void OnInterstitialClosedDelegate();

        public delegate void OnVideoOpeningDelegate();
        public delegate void OnVideoClosedDelegate();

        public delegate void OnVideoLoadedDelegate();
        public delegate void OnVideoRewardedDelegate();
    }
}
