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

    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection { }
}
