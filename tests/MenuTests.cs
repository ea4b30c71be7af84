/*
 * Exercises the home menu through the test player: splash timing, profile fields shown and saved,
 * the help gate before the first round, settings, the ship and coins stores, help links, the exit
 * popup and native alert dialogs. Most tests start through StartHome so ad setup has finished
 * before any click. Several tests read profile.dat through a fresh ObjectFileStorage to prove a
 * change was written to disk, not only held in Profile.main.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using Core.Security;
using FenneRa;
using FenneRa.Profiles;
using Game;
using Game.Profiles;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MenuTests : SceneTest
    {
        /// <summary>
        /// The coins store test calls Begin without this wait, because it checks the state before
        /// the ad settings are answered.
        /// </summary>
        private static void StartHome()
        {
            Begin("Home");
            WaitForAds();
        }

        [Fact]
        public void SplashShowsForItsDurationThenHomeReplacesIt()
        {
            // At 1.5 seconds the splash is still the only scene, and one second later Home has
            // replaced it. That places the switch between 1.5 and 2.5 seconds after the start.
            Begin("Splash");
            Player.Wait(1.5f);
            Assert.Equal(new[] { "Splash" }, SceneManager.loadedSceneNames);
            Player.Wait(1f);
            Assert.Equal(new[] { "Home" }, SceneManager.loadedSceneNames);
            Assert.Contains("button PlayButton", Player.Screen());
        }

        [Fact]
        public void HomePageShowsProfileSavesNicknameAndFollowsCoins()
        {
            // Values set on Profile.main before the scene loads are what the home page shows.
            // Scores are EncryptedInt, so they are wrapped rather than assigned as plain ints.
            Profile.main.nickname = "ace";
            Profile.main.lastScores = new EncryptedInt(12);
            Profile.main.bestScores = new EncryptedInt(34);
            StartHome();
            var screen = Player.Screen();
            Assert.Contains("field Nickname: ace", screen);
            Assert.Contains("text LastScores: 12", screen);
            Assert.Contains("text BestScores: 34", screen);

            Run("type Nickname Red Baron");
            // Reading the file back proves that typing into the nickname field saved the profile
            // at once, without a separate save step.
            Assert.Equal("Red Baron", new ObjectFileStorage<Profile>(Path.Combine(Application.persistentDataPath, "profile.dat")).GetProfile().nickname);

            Profile.main.coins = new EncryptedInt(500);
            // DONT_REQUIRE_LISTENER keeps the broadcast from throwing if nothing listens. Here the
            // coins label is expected to listen and redraw with 500.
            Messenger.Broadcast(GameEvent.COINS_AMOUNT_CHANGED, MessengerMode.DONT_REQUIRE_LISTENER);
            Assert.Contains("text Coins: 500", Player.Screen());
        }

        [Fact]
        public void PlayShowsHelpUntilTheTutorialIsPassedThenLoadsLocation()
        {
            StartHome();
            Run("click PlayButton");
            // The first Play shows help with a Play button and no OK button, and the scene stays
            // Home until that button is pressed. "frames 1" gives the scene load the frame it
            // needs.
            Assert.NotNull(Find("HelpPlayButton"));
            Assert.Null(Find("HelpOkButton"));
            Assert.Equal(new[] { "Home" }, SceneManager.loadedSceneNames);
            Run("click HelpPlayButton", "frames 1");
            Assert.Equal(new[] { "Location" }, SceneManager.loadedSceneNames);

            // The second visit goes straight to Location, so passing the help once is remembered.
            StartHome();
            Run("click PlayButton", "frames 1");
            Assert.Equal(new[] { "Location" }, SceneManager.loadedSceneNames);
        }

        [Fact]
        public void SettingsAreSavedByOkAndDroppedByEscape()
        {
            StartHome();
            // Escape closes settings after three toggles. The asserts show the values are still
            // those from before the widget opened.
            Run("click SettingsButton", "click ControlsSwitcher", "click HandSwitcher", "click AutoFireSwitcher", "key Escape");
            Assert.True(Profile.main.fixedControls);
            Assert.True(Profile.main.useLeftStick);
            Assert.False(Profile.main.autoFire);

            Run("click SettingsButton");
            // LockPanelFirst shows before the controls switch is toggled and LockPanelSecond
            // after, never both.
            Assert.NotNull(Find("LockPanelFirst"));
            Run("click ControlsSwitcher", "click HandSwitcher", "click AutoFireSwitcher");
            Assert.NotNull(Find("LockPanelSecond"));
            Assert.Null(Find("LockPanelFirst"));
            // OK both closes the widget and writes the toggled values to profile.dat, which the
            // file read below confirms.
            Run("click SettingsOkButton");
            Assert.Null(Find("SettingsWidget"));
            var saved = new ObjectFileStorage<Profile>(Path.Combine(Application.persistentDataPath, "profile.dat")).GetProfile();
            Assert.False(saved.fixedControls);
            Assert.False(saved.useLeftStick);
            Assert.True(saved.autoFire);
        }

        [Fact]
        public void ShipStoreScrollsPicksColourAndBuysWithEnoughCoins()
        {
            StartHome();
            Run("click ShipsButton", "frames 1");
            // The centred ship is drawn at full scale and the others smaller. Scrolling left
            // centres Ship1, which is locked, so a BuyButton appears.
            Assert.Equal(Vector3.one, Find("Ship0").transform.localScale);
            Run("click ScrollLeftButton");
            Assert.Equal(Vector3.one, Find("Ship1").transform.localScale);
            Assert.True(Find("Ship0").transform.localScale.x < 1f);
            Assert.NotNull(Find("BuyButton"));

            // A press and release at the same point is a tap. At (610, 120) in this layout it
            // selects colour index 3.
            Run("press ColorsPanel 610 120", "release ColorsPanel 610 120");
            Assert.Equal(3, Profile.main.selectedColorIndex);

            // Ship 1 costs 1000 here: 1500 coins less the price leaves 500. The label updates, and
            // the lock and price panels of Ship1 are removed.
            Profile.main.coins = new EncryptedInt(1500);
            Run("click BuyButton", "click ConfirmOkButton");
            Assert.Equal(500, Profile.main.coins.value);
            Assert.Contains("text Coins: 500", Player.Screen());
            Assert.True(Profile.main.IsShipUnlocked(1));
            Assert.Null(Find("Ship1Lock"));
            Assert.Null(Find("Ship1PricePanel"));

            // Closing the store selects the unlocked ship that was centred.
            Run("click ShipsCloseButton");
            Assert.Equal(1, Profile.main.selectedShipIndex);
            Run("click ShipsButton", "click ScrollLeftButton", "click ShipsCloseButton");
            Assert.Equal(1, Profile.main.selectedShipIndex);
        }

        [Fact]
        public void TooFewCoinsOffersTheCoinsStoreThroughANativeAlert()
        {
            StartHome();
            // With no coins the confirmed purchase cannot go through. Instead a native alert with
            // STORE and CANCEL is drawn on the next frame.
            Run("click ShipsButton", "click ScrollLeftButton", "click BuyButton", "click ConfirmOkButton", "frames 1");
            Assert.Contains("gui button: STORE", Player.Screen());
            Assert.Contains("gui button: CANCEL", Player.Screen());
            // Choosing STORE opens the coins widget and leaves ship 1 locked.
            Run("gui STORE", "frames 1");
            Assert.NotNull(Find("CoinsWidget"));
            Assert.False(Profile.main.IsShipUnlocked(1));
        }

        [Fact]
        public void CoinsStoreIsAnsweredUnpaidUnlessPaidAndRemoveAdsTurnsAdsOff()
        {
            // Begin without WaitForAds, so the store opens before the ad settings are answered.
            Begin("Home");
            Run("click StoreButton");
            Assert.False(FenneRaInstance.main.adMob.running, "no ads until the ad settings are answered");
            Assert.Contains("text StoreCoins: 0", Player.Screen());
            Assert.Null(Find("RestoreButton"));
            // Purchases are unpaid unless a test says otherwise, so buying 7000 coins adds
            // nothing.
            Run("click Coins7000");
            Assert.Equal(0, Profile.main.coins.value);

            // From here purchases count as paid. The finally block turns that off and sets showAds
            // back so later tests start with ads enabled.
            UnityPurchasing.SetPurchasesPaidForTest(true);
            try
            {
                Run("click Coins25000");
                Assert.Equal(25000, Profile.main.coins.value);
                Assert.Contains("text StoreCoins: 25000", Player.Screen());
                // Product 0 removes ads: showAds goes false, the ad runner stops and the
                // RemoveAdsItem row leaves the store.
                FenneRaInstance.main.purchaser.BuyProduct(0);
                Assert.False(BririVex.main.adMobSettings.showAds);
                Assert.False(FenneRaInstance.main.adMob.running);
                Assert.Null(Find("RemoveAdsItem"));
            }
            finally
            {
                UnityPurchasing.SetPurchasesPaidForTest(false);
                BririVex.main.adMobSettings.showAds = true;
            }
        }

        [Fact]
        public void HelpOpensPrivacyPolicyAndLeaderboardShowsNothingWithoutSignIn()
        {
            StartHome();
            Run("click HelpButton");
            Assert.NotNull(Find("HelpOkButton"));
            Assert.Null(Find("HelpPlayButton"));
            // The privacy button's URL is recorded in Application.openedUrls instead of being
            // opened. OK then closes the help widget.
            Run("click PrivacyPolicyButton", "click HelpOkButton");
            Assert.Contains("https://privacy.example/privacy-policy", Application.openedUrls);
            Assert.Null(Find("HelpWidget"));

            // With no signed-in user the leaderboard button logs no errors and opens nothing.
            Run("click LeaderboardButton");
            Assert.False(Social.localUser.authenticated);
            Assert.Empty(Engine.errors);
            Assert.Null(Find("StartBiggerButton"));
        }

        [Fact]
        public void EscapeOpensExitPopupThatRejectsOrQuits()
        {
            StartHome();
            // Escape toggles the exit popup. The close button leaves quit unrequested, and only OK
            // requests quit.
            Run("key Escape");
            Assert.NotNull(Find("ExitPopup"));
            Run("key Escape");
            Assert.Null(Find("ExitPopup"));
            Run("key Escape", "click ExitCloseButton");
            Assert.False(Engine.quitRequested);
            Run("key Escape", "click ExitOkButton");
            Assert.True(Engine.quitRequested);
        }

        [Fact]
        public void NativeAlertsHaveDefaultLabelsAndPassThePressedOne()
        {
            StartHome();
            var pressed = new List<string>();
            // Null labels fall back to defaults: OK for one button, and Cancel for the second of
            // two. Skip is among the three-button defaults. The callback receives the label of the
            // pressed button.
            FenneRaInstance.main.ui.ShowAlertDialogWithSingleButton("One", "message", null, pressed.Add);
            Run("frames 1");
            Assert.Contains("gui button: OK", Player.Screen());
            Run("gui OK");
            FenneRaInstance.main.ui.ShowAlertDialogWithTwoButtons("Two", "message", "Yes", null, pressed.Add);
            // Alerts are drawn on the frame after the call, so a frame passes before each press.
            Run("frames 1", "gui Cancel");
            FenneRaInstance.main.ui.ShowAlertDialogWithThreeButtons("Three", "message", null, null, null, pressed.Add);
            Run("frames 1");
            Assert.Contains("gui label: Three", Player.Screen());
            Run("gui Skip", "frames 1");
            Assert.Equal(new[] { "OK", "Cancel", "Skip" }, pressed);
            Assert.DoesNotContain("gui label: Three", Player.Screen());
        }
    }
}
