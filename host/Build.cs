/*
 * Creates engine objects in code with the values a saved scene would hold: plain and typed
 * objects, UI elements placed in screen pixels, text, images, buttons, event triggers, sprite
 * renderers and the main camera. A hex colour helper is included. Every typed builder goes through
 * Object or Ui, so each element is parented the same way, and a UI element gets its pixel position
 * only after it is parented.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Helpers that build objects the way the engine's editor would have saved them in a scene.
    /// </summary>
    public static class Build
    {
        public static GameObject Object(string name, Transform parent = null, params Type[] components)
        {
            var g = new GameObject(name, components);
            // Passing false keeps the new object's local position, rotation and scale rather than
            // preserving its world placement.
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        public static T Object<T>(string name, Transform parent = null) where T : Component
        {
            // The constructor has already added T, so this fetches that instance rather than
            // adding a second one.
            return Object(name, parent, typeof(T)).GetComponent<T>();
        }

        /// <summary>A UI element in screen pixels, its position the centre of its rect.</summary>
        public static GameObject Ui(string name, Transform parent, float x = 640, float y = 360, float width = 160, float height = 60, bool active = true)
        {
            var g = new GameObject(name, typeof(RectTransform));
            if (parent != null) g.transform.SetParent(parent, false);
            // This is set in world space after parenting, so x and y are screen pixels whatever
            // the parent is. The defaults 640, 360 are the centre of the 1280 by 720 canvas that
            // Menus builds.
            g.transform.position = new Vector3(x, y);
            ((RectTransform)g.transform).sizeDelta = new Vector2(width, height);
            g.SetActive(active);
            return g;
        }

        public static T Ui<T>(string name, Transform parent, float x = 640, float y = 360, float width = 160, float height = 60, bool active = true) where T : Component
        {
            return Ui(name, parent, x, y, width, height, active).AddComponent<T>();
        }

        public static Text Text(string name, Transform parent, string text = "", float x = 640, float y = 360)
        {
            var t = Ui<Text>(name, parent, x, y);
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, float x = 640, float y = 360, float width = 60, float height = 60, bool active = true)
        {
            var image = Ui<Image>(name, parent, x, y, width, height, active);
            image.sprite = Placeholder(name);
            return image;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick, float x = 640, float y = 360)
        {
            var b = Ui<Button>(name, parent, x, y);
            b.onClick.AddListener(onClick);
            return b;
        }

        public static void Trigger(GameObject target, EventTriggerType type, Action action)
        {
            // An existing EventTrigger is reused, so several calls on one object add entries to a
            // single trigger.
            var trigger = target.GetComponent<EventTrigger>() ?? target.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = type };
            // The event data is dropped, so any pointer state has to be read by the action itself.
            entry.callback.AddListener(data => action());
            trigger.triggers.Add(entry);
        }

        /// <summary>A blank sprite standing for missing art.</summary>
        public static Sprite Placeholder(string name, float width = 1f, float height = 1f)
        {
            return new Sprite(name, width, height);
        }

        public static SpriteRenderer Sprite(string name, Transform parent, string sprite = null, float width = 1f, float height = 1f)
        {
            var r = Object<SpriteRenderer>(name, parent);
            // The sprite name defaults to the object's name. Callers pass shared names such as
            // "Particle" so that many renderers carry one art name.
            r.sprite = Placeholder(sprite ?? name, width, height);
            return r;
        }

        public static Camera Camera(float size = 10f)
        {
            var cam = Object<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.orthographicSize = size;
            // A z of -10 puts the camera behind the z = 0 plane the scenes' objects use.
            cam.transform.position = new Vector3(0, 0, -10);
            return cam;
        }

        /// <summary>
        /// Example: 0xFF8000 gives red 255/255 = 1, green 128/255 ≈ 0.502 and blue 0.
        /// </summary>
        public static Color Rgb(int rgb) => new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f);
    }
}
