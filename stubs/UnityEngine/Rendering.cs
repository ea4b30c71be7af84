// Stand-in for the engine's rendering side (Renderer, SpriteRenderer, MeshRenderer, TextMesh,
// Sprite, Material, Camera, Animator, AudioSource, AudioClip, TextAsset). Nothing is drawn: the
// parts hold their values, visibility is worked out against the main camera's view, animators send
// the animation events their object was given, and played sounds are listed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>A blank placeholder sprite of the given size in world units, standing for missing art.</summary>
        public Sprite(string name, float width = 1f, float height = 1f)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(width, height));
        }
        public Bounds bounds { get; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name = "Default") { this.name = name; }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material = new Material();
        public bool isVisible { get; private set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>Sends OnBecameVisible, OnBecameInvisible and OnWillRenderObject against the main camera's view.</summary>
        internal static void RenderPass()
        {
            var cam = Camera.main;
            Bounds view = cam != null ? cam.viewBounds : new Bounds();
            foreach (var r in Engine.renderers.ToArray())
            {
                if (r.destroyed) continue;
                bool visible = cam != null && r.enabled && r.go.activeInHierarchy && view.Intersects(r.bounds);
                if (visible != r.isVisible)
                {
                    r.isVisible = visible;
                    Engine.SendMessage(r.go, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
                }
                if (r.isVisible && r.go.activeInHierarchy)
                    foreach (var mb in r.go.components.OfType<MonoBehaviour>().ToList())
                        if (mb.enabledState && !mb.destroyed) Engine.Send(mb, "OnWillRenderObject");
            }
        }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteDrawMode drawMode;
        private Vector2 drawSize = Vector2.one;

        /// <summary>The drawn size; setting it draws the sprite sliced to that size.</summary>
        public Vector2 size { get => drawSize; set { drawSize = value; drawMode = SpriteDrawMode.Sliced; } }

        /// <summary>The box round the drawn sprite, scaled and rotated as its transform is.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector2 s = drawMode != SpriteDrawMode.Simple ? drawSize : sprite != null ? (Vector2)sprite.bounds.size : Vector2.one;
                var scale = transform.lossyScale;
                Vector3 across = transform.rotation * new Vector3(s.x * scale.x, 0), up = transform.rotation * new Vector3(0, s.y * scale.y);
                return new Bounds(transform.position, new Vector3(Mathf.Abs(across.x) + Mathf.Abs(up.x), Mathf.Abs(across.y) + Mathf.Abs(up.y)));
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1f;
        public int fontSize = 10;
        public Color color = Color.white;
        internal float width => (text ?? "").Length * characterSize * fontSize * 0.05f;
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var mesh = GetComponent<TextMesh>();
                float w = mesh != null ? mesh.width : 0f, h = mesh != null ? mesh.characterSize * mesh.fontSize * 0.1f : 0f;
                return new Bounds(transform.position, new Vector3(w, h));
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;

        /// <summary>The live, active camera tagged MainCamera.</summary>
        public static Camera main => Engine.renderersCamera();

        public float aspect => Screen.width / (float)Screen.height;
        internal Bounds viewBounds => new Bounds(transform.position, new Vector3(2 * orthographicSize * aspect, 2 * orthographicSize, float.PositiveInfinity));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                               ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>Keeps its parameters and, while its object is active, sends the animation events it was given as its clip plays.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public List<AnimationEvent> events = new List<AnimationEvent>();
        private float playTime;
        private bool playing;

        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) { parameters[name] = value; }

        /// <summary>Back to the default state: parameters cleared and the clip restarted.</summary>
        public void Rebind()
        {
            parameters.Clear();
            playTime = 0f;
        }

        internal void Step(float dt)
        {
            if (destroyed || !enabledState || !go.activeInHierarchy) { playing = false; return; }
            if (!playing) { playing = true; playTime = 0f; }
            float from = playTime;
            playTime += dt;
            foreach (var e in events.ToList())
                if (e.time > from && e.time <= playTime && go.activeInHierarchy && playing)
                    go.SendMessage(e.functionName);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The names of the clips played, in order, as one would hear them.</summary>
        public static readonly List<string> played = new List<string>();
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { played.Add(clip.name); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
