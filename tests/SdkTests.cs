using System.IO;
using Core;
using FenneRa.Profiles;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SdkTests : GameTest
    {
        [Fact]
        public void SdkSettingsAreSavedAndALaterLaunchIsNotTheFirst()
        {
            Assert.True(new BririVex().firstLaunch);
            BririVex.main.adMobSettings.currentInterstitialRate = 3;
            BririVex.main.rateMeSettings.nextPromptCooldown = 50f;
            BririVex.main.rateMeSettings.showRateMePrompt = false;
            BririVex.main.Save();

            var loaded = new ObjectFileStorage<BririVex>(Path.Combine(Application.persistentDataPath, "sgs.dat")).GetProfile();

            Assert.False(loaded.firstLaunch);
            Assert.Equal(3, loaded.adMobSettings.currentInterstitialRate);
            Assert.Equal(50f, loaded.rateMeSettings.nextPromptCooldown);
            Assert.False(loaded.rateMeSettings.showRateMePrompt);
            BririVex.main.rateMeSettings.showRateMePrompt = true;
            BririVex.main.Save();
        }
    }
}
