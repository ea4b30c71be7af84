/*
 * Checks the SDK layer the game hosts: its settings file sgs.dat, ad settings fetched over HTTP,
 * the interstitial level count, and the rate-me prompt's cooldowns and answers. The HTTP test
 * points the process web proxy at a local TcpListener answered by Serve, so requests go there.
 * Each test sets showAds and showRateMePrompt back to true and saves, so later tests start from
 * those values.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Core;
using FenneRa;
using FenneRa.Profiles;
using FenneRa.Rating;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SdkTests : SceneTest
    {
        [Fact]
        public void SdkSettingsAreSavedAndALaterLaunchIsNotTheFirst()
        {
            // A freshly made BririVex reports a first launch. After a save, the copy loaded from
            // disk does not.
            Assert.True(new BririVex().firstLaunch);
            BririVex.main.adMobSettings.currentInterstitialRate = 3;
            BririVex.main.rateMeSettings.nextPromptCooldown = 50f;
            BririVex.main.rateMeSettings.showRateMePrompt = false;
            BririVex.main.Save();

            var loaded = LoadSettings();

            Assert.False(loaded.firstLaunch);
            Assert.Equal(3, loaded.adMobSettings.currentInterstitialRate);
            Assert.Equal(50f, loaded.rateMeSettings.nextPromptCooldown);
            Assert.False(loaded.rateMeSettings.showRateMePrompt);
            // Restored and saved again so later tests can show the rate-me prompt.
            BririVex.main.rateMeSettings.showRateMePrompt = true;
            BririVex.main.Save();
        }

        /// <summary>
        /// Reads a fresh copy from sgs.dat, so asserts see what was written rather than the object
        /// in memory.
        /// </summary>
        private static BririVex LoadSettings() => new ObjectFileStorage<BririVex>(Path.Combine(Application.persistentDataPath, "sgs.dat")).GetProfile();

        /// <summary>Answers every request as the web proxy the process is pointed at, until the listener stops, and keeps the request lines.</summary>
        private static async Task Serve(TcpListener listener, string body, ConcurrentQueue<string> requests)
        {
            // The loop ends only when listener.Stop makes the pending accept throw, which ends the
            // discarded task.
            while (true)
            {
                using (var client = await listener.AcceptTcpClientAsync())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // Only the request line is kept. Through a proxy it carries the full requested
                    // URL, which the test searches for "/ads/ads.".
                    requests.Enqueue(await reader.ReadLineAsync());
                    // Reads and drops header lines up to the blank line. Any request body is left
                    // unread.
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                    // Content-Length counts characters, which equals bytes only because the body
                    // is ASCII. Connection: close ends each exchange after one response.
                    var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                    await stream.WriteAsync(answer, 0, answer.Length);
                }
            }
        }

        [Fact]
        public void AdSettingsComeOverHttpAndCrossLevelInterstitialsCountLevels()
        {
            // Port 0 lets the system choose a free port, read back from LocalEndpoint for the
            // proxy address.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            try
            {
                var requests = new ConcurrentQueue<string>();
                // The body's inter and video entries become the interstitial and video ids checked
                // below.
                _ = Serve(listener, "inter:ca-app-1,video:ca-app-2", requests);
                Begin("Home");
                WaitForAds();
                Assert.Contains(requests, r => r.Contains("/ads/ads."));
                var adMob = FenneRaInstance.main.adMob;
                Assert.Equal("ca-app-1", adMob.androidInterstitialId);
                Assert.Equal("ca-app-2", adMob.androidVideoId);
                Assert.False(adMob.running);
                Assert.False(adMob.rewardVideoAdReady);

                // Each call counts a passed level without showing an ad. After two calls the saved
                // count is 2 and the saved rate equals interstitialLevelRate.
                Assert.False(adMob.ShowCrossLevelInterstitial());
                Assert.False(adMob.ShowCrossLevelInterstitial());
                Assert.Equal(2, LoadSettings().adMobSettings.totalLevelsPassedAfterLastInterstitial);
                Assert.Equal(adMob.interstitialLevelRate, LoadSettings().adMobSettings.currentInterstitialRate);
                // DisableAdsInGame writes showAds false to sgs.dat at once.
                adMob.DisableAdsInGame();
                Assert.False(LoadSettings().adMobSettings.showAds);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                listener.Stop();
                BririVex.main.adMobSettings.showAds = true;
                BririVex.main.Save();
            }

            // With the proxy restored the fake server is no longer reached, and the interstitial
            // id stays empty.
            Begin("Home");
            WaitForAds();
            Assert.Equal("", FenneRaInstance.main.adMob.androidInterstitialId);
        }

        /// <summary>The game's own rate-me popup, as a caller of the SDK hands one in.</summary>
        private class RatePopup : CustomRateMePopup
        {
            /// <summary>
            /// popupResult returns answer when the popup closes, and shownRateText records the rate
            /// label passed to SetupPopup.
            /// </summary>
            public RateMeResult answer;
            public string shownRateText;
            protected override void SetupPopup(string title, string message, string rateButtonText, string remindLaterButtonText, string dontAskButtonText) => shownRateText = rateButtonText;
            protected override RateMeResult popupResult => answer;
            /// <summary>
            /// Overridden empty so key presses do nothing to this popup.
            /// </summary>
            public override void ProcessKeyEvents() { }
        }

        [Fact]
        public void RateMeAsksAfterItsCooldownAndEachAnswerDoesWhatItSays()
        {
            Begin("Home");
            var rateMe = FenneRaInstance.main.rateMe;
            var settings = BririVex.main.rateMeSettings;
            // A new session before the cooldown asks nothing.
            Assert.False(rateMe.AskForReview());
            Player.Wait(6f);
            // Pausing saves the elapsed time in minutes: 6 seconds is 0.1, checked to two
            // decimals.
            Engine.SendToAll("OnApplicationPause", true);
            Assert.Equal(0.1f, LoadSettings().rateMeSettings.timePassedSinceLastPrompt, 2);
            Engine.SendToAll("OnApplicationPause", false);
            Player.Wait(1f);

            // Once the elapsed time reaches firtsPromptAfterMinutes the default popup shows. A
            // second request while it is open returns false.
            settings.timePassedSinceLastPrompt = rateMe.firtsPromptAfterMinutes;
            Assert.True(rateMe.AskForReview());
            Assert.False(rateMe.AskForReviewNow());
            Run("frames 1");
            Assert.Contains("button: " + rateMe.dontAskButtonText, GUI.drawn);
            // Choosing rate opens testUrl and sets the next cooldown to repeatAfterMinutes.
            Run("gui " + rateMe.rateButtonText);
            Assert.Contains(rateMe.testUrl, Application.openedUrls);
            Assert.Equal(rateMe.repeatAfterMinutes, LoadSettings().rateMeSettings.nextPromptCooldown);
            Assert.False(rateMe.AskForReview());

            settings.timePassedSinceLastPrompt = rateMe.repeatAfterMinutes;
            Player.Wait(1f);
            var popup = new GameObject("RatePopup").AddComponent<RatePopup>();
            // Passing a popup makes the prompt use it, and SetupPopup receives rateButtonText.
            Assert.True(rateMe.AskForReview(popup));
            Assert.Equal(rateMe.rateButtonText, popup.shownRateText);
            rateMe.remindLaterAfterMinutes = 0.5f;
            // Forty seconds exceed the new half-minute cooldown while the popup is still open.
            Player.Wait(40f);
            popup.answer = RateMeResult.RemindMeLater;
            Core.Singleton<Core.UI.WidgetManager>.main.CloseTopWidget();
            Assert.Equal(rateMe.remindLaterAfterMinutes, LoadSettings().rateMeSettings.nextPromptCooldown);
            Assert.False(rateMe.AskForReview(popup), "the session before the answer does not count");

            // AskForReviewNow ignores the cooldown. NeverAskAgain turns showRateMePrompt off, so
            // even 1000 minutes later nothing is asked.
            Assert.True(rateMe.AskForReviewNow(popup));
            popup.answer = RateMeResult.NeverAskAgain;
            Core.Singleton<Core.UI.WidgetManager>.main.CloseTopWidget();
            settings.timePassedSinceLastPrompt = 1000f;
            Assert.False(rateMe.AskForReview());
            Assert.False(LoadSettings().rateMeSettings.showRateMePrompt);
            // Restored and saved so later tests can prompt again.
            settings.showRateMePrompt = true;
            BririVex.main.Save();
        }
    }
}
