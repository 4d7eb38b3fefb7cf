// Stand-in for the Unity engine (not the engine): what draws, kept as data so that the player can
// print it, with cameras, animators and sound. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect textureRect;
        public Vector2 textureRectOffset;
        public Vector2 pivot;
        public float pixelsPerUnit;
        public Bounds bounds;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            Vector2 pixelPivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            return new Sprite { texture = texture, textureRect = rect, pivot = pixelPivot, pixelsPerUnit = pixelsPerUnit, bounds = new Bounds(size) };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        public Texture mainTexture;

        public Color color { get => _colors["_Color"]; set => _colors["_Color"] = value; }
        public bool HasProperty(string property) => _colors.ContainsKey(property);
        public Color GetColor(string property) => _colors[property];
        public void SetColor(string property, Color value) { _colors[property] = value; }

        internal Material Clone()
        {
            Material m = new Material { name = name, mainTexture = mainTexture };
            foreach (var pair in _colors) m._colors[pair.Key] = pair.Value;
            return m;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material _shared = new Material();
        private Material _own;
        [SerializeField] public int sortingOrder;

        public Material sharedMaterial { get => _shared; set { _shared = value; _own = null; } }
        public Material material
        {
            // The copy is kept apart from _shared, so sharedMaterial still returns the original
            // after material is read; in Unity sharedMaterial then returns the copy.
            get => _own ?? (_own = _shared ? _shared.Clone() : null);
            set => _own = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Engine.FindLive<Camera>();

        /// <summary>
        /// The input z is ignored and the result's z is always 0; Unity places the point p.z units
        /// in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, 0);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, 0);
        }
    }

    /// <summary>
    /// Names the animator's states: the first one is entered at the start, and those listed as
    /// returning go back to it when their clip (ClipLength seconds) ends.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public static readonly float ClipLength = 0.5f;
        internal readonly string[] states;
        internal readonly string[] returning;

        public RuntimeAnimatorController(string name, string[] states, params string[] returning)
        {
            this.name = name;
            this.states = states;
            this.returning = returning;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        [SerializeField] private RuntimeAnimatorController _controller;
        internal string state;
        internal float stateTime;

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name) hash = hash * 31 + c;
            Names[hash] = name;
            return hash;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _controller;
            set { _controller = value; Enter(value?.states[0]); }
        }

        public void SetTrigger(int hash) => SetTrigger(Names.TryGetValue(hash, out string name) ? name : "");

        /// <summary>
        /// A trigger here enters the state of that name at once, or is ignored; in Unity it is a
        /// parameter read by transitions.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (_controller != null && Array.IndexOf(_controller.states, name) >= 0) Enter(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            if (state == null && _controller != null) Enter(_controller.states[0]);
            return new AnimatorStateInfo { state = state };
        }

        private void Enter(string name)
        {
            state = name;
            stateTime = Time.time;
        }

        internal void Tick()
        {
            if (state == null && _controller != null) Enter(_controller.states[0]);
            if (isEnabled && _controller != null && Array.IndexOf(_controller.returning, state) >= 0
                && Time.time - stateTime >= RuntimeAnimatorController.ClipLength)
                Enter(_controller.states[0]);
        }
    }

    /// <summary>
    /// A particle effect that draws nothing; its object goes when the duration ends, as with the
    /// engine's Destroy stop action.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 0.5f;
        internal float startTime = -1;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private float _end = -1;

        public bool isPlaying => _end >= 0 && (loop || Time.time < _end);

        public void Play()
        {
            _end = Time.time + (clip ? clip.length : 0);
            Engine.Print((loop ? "music " : "sound ") + (clip ? clip.name : "none"));
        }

        public void Stop()
        {
            if (isPlaying && loop) Engine.Print("music stopped");
            _end = -1;
        }
    }
}
