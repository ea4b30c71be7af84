/*
 * Checks that the profile saved to profile.dat reads back intact even under another culture. It
 * also checks that a file with altered bytes loads as a reset profile instead of with the altered
 * values. Each test resets Profile.main first so values left by other tests do not reach the saved
 * file.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Core;
using Core.Security;
using Game.Profiles;
using Xunit;

namespace Tests
{
    public class ProfileTests : GameTest
    {
        private static string ProfilePath => Path.Combine(UnityEngine.Application.persistentDataPath, "profile.dat");

        [Fact]
        public void SavedProfileLoadsBackWithItsValues()
        {
            Profile.main.Reset();
            Profile.main.nickname = "pilot";
            Profile.main.coins = new EncryptedInt(700);
            Profile.main.bestScores = new EncryptedInt(42);
            Profile.main.selectedShipIndex = 2;
            Profile.main.UnlockShip(2);
            Profile.main.avgSessionDuration = 1.5f;
            // The thread culture is kept and restored so later code on this thread sees its own
            // culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            // Saving under en-US and loading under de-DE checks that the stored format does not
            // follow the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Profile.main.Save();

            // Loaded where the locale writes decimals with a comma.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var loaded = new ObjectFileStorage<Profile>(ProfilePath).GetProfile();
            Thread.CurrentThread.CurrentCulture = culture;

            Assert.Equal("pilot", loaded.nickname);
            Assert.Equal(700, loaded.coins.value);
            // A separate check that comparing a loaded EncryptedInt with null reports it as
            // present.
            Assert.True(loaded.coins != null);
            Assert.Equal(42, loaded.bestScores.value);
            Assert.Equal(2, loaded.selectedShipIndex);
            Assert.True(loaded.IsShipUnlocked(2));
        }

        [Fact]
        public void TamperedProfileLoadsAsReset()
        {
            Profile.main.Reset();
            Profile.main.nickname = "pilot";
            Profile.main.coins = new EncryptedInt(700);
            Profile.main.Save();

            var bytes = File.ReadAllBytes(ProfilePath);
            var name = Encoding.UTF8.GetBytes("pilot");
            // Finds where the nickname's UTF-8 bytes first appear in the file, so the edit lands
            // inside stored data.
            int at = Enumerable.Range(0, bytes.Length - name.Length).First(i => bytes.Skip(i).Take(name.Length).SequenceEqual(name));
            // Offset 4 is the last letter of "pilot", so the stored name becomes "pilox". The load
            // must notice this single-byte change.
            bytes[at + 4] = (byte)'x';
            File.WriteAllBytes(ProfilePath, bytes);

            var loaded = new ObjectFileStorage<Profile>(ProfilePath).GetProfile();

            // A rejected file yields a fresh profile: the default nickname "nickname" and zero
            // coins, not the saved values.
            Assert.Equal("nickname", loaded.nickname);
            Assert.Equal(0, loaded.coins.value);
        }
    }
}
