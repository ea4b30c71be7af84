/*
 * Drives the built scenes like a player at the screen. It registers the four scene builders,
 * restarts the engine on a chosen scene, and advances frames. Command splits one typed line and
 * turns it into pointer, key, text or GUI input, waits, or a report. Most input commands run one
 * frame afterwards. The dragged field is the only state kept between commands: drag sets it and
 * release clears it. Screen and State read live objects and return text rather than changing
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Game.Fleets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays the engine's player: registers the scenes, runs the player loop and carries out the
    /// typed commands, one a line.
    /// </summary>
    public static class Player
    {
        public static void RegisterScenes()
        {
            // Scenes are registered under indices 0 to 3.
            SceneManager.Register("Splash", 0, Menus.BuildSplash);
            SceneManager.Register("Home", 1, Menus.BuildHome);
            SceneManager.Register("Location", 2, Location.BuildScene);
            SceneManager.Register("FormationEditor", 3, FormationEditor.BuildScene);
            Location.Layers();
        }

        /// <summary>Starts afresh with the named scene and runs its first frame.</summary>
        public static void Start(string scene = "Splash")
        {
            // After registering, the chosen scene is loaded and one frame is run, so it has
            // started by the time Start returns.
            Engine.Reset();
            RegisterScenes();
            SceneManager.LoadScene(scene);
            Engine.Frame();
        }

        /// <summary>
        /// A targetFrameRate of 0 or less falls back to 60. At 60 fps the result is about 0.0167 s;
        /// at 30 it is about 0.0333 s.
        /// </summary>
        public static float frameDuration => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);

        public static void Wait(float seconds)
        {
            // Stopping half a frame early keeps rounding from adding a frame. At 60 fps, "wait 1"
            // ends at Time.time + 0.9917. A quit request also ends the loop.
            float end = Time.time + seconds - frameDuration / 2;
            while (Time.time < end && !Engine.quitRequested) Engine.Frame();
        }

        public static GameObject Find(string name)
        {
            var g = GameObject.Find(name);
            // A missing name fails here, with the name in the message.
            if (g == null) throw new ArgumentException("no active object named " + name);
            return g;
        }

        private static Vector2 Centre(GameObject g) => g.transform.position;

        /// <summary>The element a drag has begun on, until the pointer is released.</summary>
        private static GameObject dragged;

        /// <summary>Carries out one command and returns what it prints.</summary>
        public static string Command(string line)
        {
            // Empty entries are removed, so repeated spaces never produce empty words.
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            // A missing argument throws with the command's name in the message.
            string arg(int i) => words.Length > i ? words[i] : throw new ArgumentException("missing argument to " + words[0]);
            // The invariant culture means "0.5" parses the same whatever the machine's locale.
            float number(int i) => float.Parse(arg(i), CultureInfo.InvariantCulture);
            // Cases that return skip the final Engine.Frame; cases that break run exactly one
            // frame after the input.
            switch (words[0])
            {
                case "wait": Wait(number(1)); return "";
                // The count is truncated, so "frames 2.9" runs 2 frames.
                case "frames": for (int i = 0; i < (int)number(1); i++) Engine.Frame(); return "";
                case "click":
                {
                    var g = Find(arg(1));
                    // A click is a down then an up at the element's centre, followed by the click
                    // itself.
                    Input.SetPointer(Centre(g), true);
                    EventSystem.Pointer(g, EventTriggerType.PointerDown);
                    Input.SetPointer(Centre(g), false);
                    EventSystem.Pointer(g, EventTriggerType.PointerUp);
                    EventSystem.Click(g);
                    break;
                }
                case "press":
                {
                    var g = Find(arg(1));
                    // Explicit coordinates are used only when both x and y are given; otherwise
                    // the press lands on the centre.
                    Input.SetPointer(words.Length > 3 ? new Vector2(number(2), number(3)) : Centre(g), true);
                    EventSystem.Pointer(g, EventTriggerType.PointerDown);
                    break;
                }
                case "drag":
                {
                    var g = Find(arg(1));
                    // BeginDrag is sent only when a new element starts being dragged. Repeated
                    // drags on the same element send only Drag.
                    if (dragged != g) EventSystem.Pointer(dragged = g, EventTriggerType.BeginDrag);
                    Input.SetPointer(new Vector2(number(2), number(3)), true);
                    EventSystem.Pointer(g, EventTriggerType.Drag);
                    break;
                }
                case "release":
                {
                    var g = Find(arg(1));
                    // Without coordinates, the pointer is released where it already is.
                    Input.SetPointer(words.Length > 3 ? new Vector2(number(2), number(3)) : (Vector2)Input.mousePosition, false);
                    EventSystem.Pointer(g, EventTriggerType.PointerUp);
                    // EndDrag goes only to the element the drag began on. The dragged field is
                    // cleared whichever element is released.
                    if (dragged == g) EventSystem.Pointer(g, EventTriggerType.EndDrag);
                    dragged = null;
                    break;
                }
                case "type":
                {
                    var field = Find(arg(1)).GetComponent<InputField>();
                    // The words after the field name are joined with single spaces, so "type
                    // Nickname a  b" gives "a b".
                    string text = string.Join(" ", words.Skip(2));
                    field.text = text;
                    field.onEndEdit.Invoke(text);
                    break;
                }
                case "touch": Input.SetPointer(new Vector2(number(1), number(2)), true); break;
                case "untouch": Input.SetPointer(Input.mousePosition, false); break;
                // The key name must match a KeyCode member exactly; Enum.Parse throws on any other
                // name.
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg(1))); break;
                case "gui": GUI.Click(string.Join(" ", words.Skip(1))); break;
                case "screen": return Screen();
                case "state": return State();
                case "quit": Application.Quit(); return "";
                default: return "unknown command: " + words[0];
            }
            Engine.Frame();
            return "";
        }

        /// <summary>What would be on the screen: UI texts, fields and buttons, OnGUI, text meshes, sprites by name, sounds.</summary>
        public static string Screen()
        {
            var s = new StringBuilder();
            s.AppendLine("scenes: " + string.Join(", ", SceneManager.loadedSceneNames));
            // A Text shows only when it is enabled and non-empty.
            foreach (Text t in UnityEngine.Object.FindObjectsOfType(typeof(Text)))
                if (t.enabled && !string.IsNullOrEmpty(t.text)) s.AppendLine("text " + t.name + ": " + t.text);
            // Input fields are listed even when empty, unlike texts.
            foreach (InputField f in UnityEngine.Object.FindObjectsOfType(typeof(InputField)))
                s.AppendLine("field " + f.name + ": " + f.text);
            foreach (Button b in UnityEngine.Object.FindObjectsOfType(typeof(Button)))
                if (b.enabled && b.interactable) s.AppendLine("button " + b.name);
            foreach (var g in GUI.drawn) s.AppendLine("gui " + g);
            foreach (TextMesh m in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
                if (!string.IsNullOrEmpty(m.text)) s.AppendLine(string.Format(CultureInfo.InvariantCulture, "label {0} at ({1:F1}, {2:F1})", m.text, m.transform.position.x, m.transform.position.y));
            // Visible renderers are grouped by sprite name. For example, nine renderers showing
            // "Particle" appear as "Particle x9".
            var sprites = UnityEngine.Object.FindObjectsOfType(typeof(SpriteRenderer)).Cast<SpriteRenderer>()
                .Where(r => r.isVisible && r.sprite != null).GroupBy(r => r.sprite.name).Select(g => g.Key + " x" + g.Count());
            if (sprites.Any()) s.AppendLine("sprites: " + string.Join(", ", sprites));
            // Only the last ten sounds are listed: with 14 played, the first 4 are skipped.
            if (AudioSource.played.Count > 0) s.AppendLine("sounds: " + string.Join(", ", AudioSource.played.Skip(Math.Max(0, AudioSource.played.Count - 10))));
            return s.ToString();
        }

        /// <summary>Each fleet, highest scores first: name, size, scores, position.</summary>
        public static string State()
        {
            var s = new StringBuilder();
            // Fleets are ordered by scores.value, highest first, and the user's fleet is prefixed
            // with "user ".
            foreach (var f in UnityEngine.Object.FindObjectsOfType(typeof(Fleet)).Cast<Fleet>().OrderByDescending(f => f.scores.value))
                s.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}{1}: size {2}, scores {3}, at ({4:F1}, {5:F1})",
                    f is Game.Fleets.User.UserFleet ? "user " : "", f.name, f.size, f.scores.value, f.position.x, f.position.y));
            return s.ToString();
        }
    }
}
