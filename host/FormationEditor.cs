/*
 * Sets up the formation editor scene. It creates a camera, config and light, then a main
 * FleetBuilder using ship template 0, then a canvas of input fields and buttons wired to a
 * FormationUI, then ten small preview builders. FormationUI holds the main builder, the fields and
 * the previews, and its OnQuantityChanged, Save, Load and Preview methods are called from the UI.
 */
using System.Linq;
using Core.Effects2D.Shadows;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The FormationEditor scene, the tool that lays out the formation files: the ship count, save,
    /// load and preview fields and buttons, the main fleet builder and one preview builder per
    /// variant A to J.
    /// </summary>
    public static class FormationEditor
    {
        public static void BuildScene()
        {
            Build.Camera(20f);
            Build.Object<Config>("Config");
            Build.Object<GlobalLight>("GlobalLight").direction = LightDirection.LeftDown;
            var ship = Location.ShipTemplate(0);

            var main = Build.Object<FleetBuilder>("MainFleet");
            main.prefabs = new[] { ship };
            main.transform.position = new Vector3(-10, -10);

            var canvas = Menus.Canvas("Canvas");
            var ui = Build.Object<FormationUI>("FormationUI");
            ui.main = main;
            ui.totalShips = Build.Ui<InputField>("TotalShips", canvas, 120, 680);
            // The edited text passed by the event is dropped; only OnQuantityChanged is called.
            ui.totalShips.onEndEdit.AddListener(text => ui.OnQuantityChanged());
            ui.saveFileName = Build.Ui<InputField>("SaveFileName", canvas, 120, 600);
            Build.Button("SaveButton", canvas, ui.Save, 300, 600);
            ui.loadFileName = Build.Ui<InputField>("LoadFileName", canvas, 120, 520);
            Build.Button("LoadButton", canvas, ui.Load, 300, 520);
            ui.previewName = Build.Ui<InputField>("PreviewName", canvas, 120, 440);
            Build.Button("PreviewButton", canvas, ui.Preview, 300, 440);

            ui.previews = "ABCDEFGHIJ".Select((variant, i) =>
            {
                var preview = Build.Object<FleetBuilder>("Preview" + variant);
                // Every preview shares the main builder's prefab array itself, so it must be set
                // first.
                preview.prefabs = main.prefabs;
                preview.shipScale = 0.25f;
                // Variants go five to a row, six units apart, with A to E at y 12 and F to J at y
                // 4. For example, G (i = 6) lands at x = 10 + 1 * 6 = 16, y = 4.
                preview.transform.position = new Vector3(10 + i % 5 * 6, i < 5 ? 12 : 4);
                return preview;
            }).ToArray();
        }
    }
}
