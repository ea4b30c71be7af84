using System;
using System.IO;
using System.Net;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Points the persistent data folder at a fresh temporary one and the web proxy at this machine
    /// before any test touches the profile; tests run one at a time, as the engine's scripts share statics.
    /// </summary>
    [Collection("Game")]
    public abstract class GameTest
    {
        public static readonly string dataFolder = Path.Combine(Path.GetTempPath(), "fleets-tests-" + Guid.NewGuid().ToString("N"));

        static GameTest()
        {
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dataFolder);
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
        }
    }

    /// <summary>
    /// A test that plays scenes through the host, as a player would, from a fresh profile.
    /// </summary>
    public abstract class SceneTest : GameTest
    {
        protected SceneTest()
        {
            Game.Profiles.Profile.main.Reset();
            Game.Profiles.Profile.main.Save();
        }

        /// <summary>Starts the scene in a fresh engine, the project's singletons reset as a new run has them.</summary>
        protected static void Begin(string scene)
        {
            UnityEngine.Engine.Reset();
            UnityEngine.Random.InitState(scene.Length);
            foreach (var type in new[] { typeof(Core.CoreLoop), typeof(Core.UI.WidgetManager), typeof(Game.Simulation.Statistics), typeof(Game.Fleets.NPC.NPCFleetBehaviorSource) })
                typeof(Core.Singleton<>).MakeGenericType(type).GetField("applicationIsQuitting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            Host.Player.Start(scene);
        }

        /// <summary>
        /// Runs frames until the SDK's ad settings request has been answered, as it is at once from this machine;
        /// the answer sets up a new ads state in place of the one the SDK starts with.
        /// </summary>
        protected static void WaitForAds()
        {
            var state = typeof(FenneRa.Ads.AdMob).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var first = state.GetValue(FenneRa.FenneRaInstance.main.adMob);
            for (int i = 0; i < 1000 && state.GetValue(FenneRa.FenneRaInstance.main.adMob) == first; i++)
            {
                System.Threading.Thread.Sleep(5);
                UnityEngine.Engine.Frame();
            }
        }

        protected static string Run(params string[] commands)
        {
            var output = new System.Text.StringBuilder();
            foreach (var c in commands) output.Append(Host.Player.Command(c));
            return output.ToString();
        }

        protected static UnityEngine.GameObject Find(string name) => UnityEngine.GameObject.Find(name);

        /// <summary>The live, active components of that type.</summary>
        protected static System.Collections.Generic.List<T> Active<T>() where T : UnityEngine.Component =>
            System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<T>(UnityEngine.Object.FindObjectsOfType(typeof(T))));
    }

    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection { }
}
