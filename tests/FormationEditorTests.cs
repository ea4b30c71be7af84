/*
 * Drives the formation editor scene with its data folder chosen through GAME_DATA_PATH. It saves
 * the positions of three ships to a text file, loads them back into the main fleet, and previews a
 * formation group. It then checks how a formation read from grid text places ships. The variable
 * is cleared in finally, so later tests read the usual data location again.
 */
using System.IO;
using System.Linq;
using Game.Fleets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FormationEditorTests : SceneTest
    {
        [Fact]
        public void SavesLoadsAndPreviewsAFormationAndTheGridReaderPlacesShips()
        {
            var dataPath = Path.Combine(dataFolder, "editor");
            System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
            try
            {
                Begin("FormationEditor");
                Run("type TotalShips 3");
                var main = Find("MainFleet").GetComponent<FleetBuilder>();
                for (int i = 0; i < 3; i++) main.ships[i].transform.localPosition = new Vector3(i, -i);
                Run("type SaveFileName 003xC", "click SaveButton");
                // The saved text is the ship count followed by x, y and z for each ship. Ship i
                // was placed at (i, -i, 0), which gives "3 0 0 0 1 -1 0 2 -2 0".
                Assert.Equal("3 0 0 0 1 -1 0 2 -2 0", File.ReadAllText(Path.Combine(dataPath, "Resources", "Formations", "003X", "003xC.txt")));

                // Typing 1 into TotalShips before loading proves that the load replaces the count
                // with the file's 3 rather than keeping the field's value.
                Run("type TotalShips 1", "type LoadFileName 003xC", "click LoadButton");
                Assert.Equal("3", Find("TotalShips").GetComponent<InputField>().text);
                Assert.Equal(new[] { 0f, 1f, 2f }, main.ships.Select(s => s.transform.localPosition.x));
                Assert.Equal(3, main.GetComponentsInChildren<Ship>().Length);

                Run("type PreviewName 003", "click PreviewButton");
                Assert.Equal(3, Find("PreviewC").GetComponent<FleetBuilder>().ships.Count);
                Assert.Empty(Find("PreviewA").GetComponent<FleetBuilder>().ships);

                // The expected positions come only from the grid text handed to FakeFormation, so
                // this checks the reader apart from any saved file.
                new FakeFormation("2\n2\n1 1\n2 2\n> >\n- >").OrganizeShips(main.ships);
                Assert.Equal(new[] { new Vector3(-2, 1), new Vector3(0, 1), new Vector3(0, 0) }, main.ships.Select(s => s.transform.localPosition));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
            }
        }
    }
}
