// Stand-in for UnityEngine (Unity engine): animation, audio, renderers/materials, and PlayerPrefs persisted to a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public float length { get; internal set; }
        internal bool loop;
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get; set; }
        internal float fadeOut = -1f; // seconds left of a cross-fade out; < 0: none
        internal void Stop() { enabled = false; time = 0; fadeOut = -1f; }
    }

    /// Named clips with a length and a loop flag (given by the host); playing states advance with scaled time.
    public sealed class Animation : Behaviour, ITicked
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        /// Stand-in method: declares a clip (replacing one of the same name).
        public void AddClip(string name, float length, bool loop)
        {
            states.RemoveAll(s => s.name == name);
            states.Add(new AnimationState { name = name, length = length, loop = loop });
        }

        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public bool isPlaying => states.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled == true;

        /// Stops every other clip; a clip already playing is not rewound.
        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null) return false;
            foreach (var o in states) if (o != s) o.Stop();
            s.enabled = true; s.fadeOut = -1f;
            return true;
        }
        public void CrossFade(string animation) => CrossFade(animation, 0.3f);
        /// The clip fades in; the others keep playing for fadeLength, then stop.
        public void CrossFade(string animation, float fadeLength)
        {
            var s = this[animation];
            if (s == null) return;
            foreach (var o in states)
                if (o != s && o.enabled)
                {
                    if (fadeLength <= 0) o.Stop();
                    else if (o.fadeOut < 0 || o.fadeOut > fadeLength) o.fadeOut = fadeLength;
                }
            s.enabled = true; s.fadeOut = -1f;
        }
        /// Plays the clip on top of the others.
        public void Blend(string animation)
        {
            var s = this[animation];
            if (s == null) return;
            s.enabled = true; s.fadeOut = -1f;
        }
        public void Stop() { foreach (var s in states) s.Stop(); }
        public void Stop(string name) => this[name]?.Stop();

        void ITicked.Tick(float dt, float unscaled)
        {
            if (!enabled) return;
            foreach (var s in states)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (!s.loop && s.time >= s.length) { s.Stop(); continue; }
                if (s.fadeOut >= 0) { s.fadeOut -= dt; if (s.fadeOut <= 0) s.Stop(); }
            }
        }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            states.Clear();
            foreach (var s in ((Animation)src).states) states.Add(new AnimationState { name = s.name, length = s.length, loop = s.loop, speed = s.speed });
        }
    }

    public sealed class AudioClip : Object
    {
        /// Stand-in constructor: a placeholder clip with a name and a length in seconds.
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }

    /// Playback state only: Play/PlayOneShot log "Sound: NAME" and play for the clip's length (real time).
    public sealed class AudioSource : Behaviour, ITicked
    {
        float playLeft = -1f;
        readonly List<float> shots = new List<float>();
        public AudioClip clip { get; set; }
        public bool isPlaying => playLeft > 0 || shots.Count > 0;

        public void Play()
        {
            if (clip == null) return;
            playLeft = clip.length;
            Engine.Write("Sound: " + clip.name);
        }
        public void Stop() { playLeft = -1f; shots.Clear(); }
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            if (clip.length > 0) shots.Add(clip.length);
            Engine.Write("Sound: " + clip.name);
        }

        void ITicked.Tick(float dt, float unscaled)
        {
            if (playLeft > 0 && !float.IsPositiveInfinity(playLeft)) { playLeft -= unscaled; if (playLeft <= 0) playLeft = -1f; }
            for (int i = shots.Count - 1; i >= 0; i--) { shots[i] -= unscaled; if (shots[i] <= 0) shots.RemoveAt(i); }
        }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (AudioSource)src; clip = s.clip;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material() { }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name; color = source.color;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// This property is set-only in this stub, so the texture cannot be read back through it,
        /// while Unity's mainTexture also has a getter.
        /// </summary>
        public Texture mainTexture { set => SetTexture("_MainTex", value); }
        public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
        internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
    }

    /// enabled and materials as state; `material`/`materials` instance the shared materials on first use, as Unity does.
    public class Renderer : Component
    {
        Material[] shared = { new Material { name = "Default-Diffuse" } };
        bool instanced;
        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
        }
        public Material material
        {
            get { Instance(); return shared.Length > 0 ? shared[0] : null; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
        }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
        }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            var s = (Renderer)src;
            enabled = s.enabled; shared = (Material[])s.shared.Clone(); instanced = false;
        }
    }

    public sealed class MeshRenderer : Renderer { }

    /// Key/value store saved to GAME_SAVE_DIR (else ./save) as lines "key<TAB>type<TAB>value", written on every Set.
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> data;

        internal static string Folder
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                return string.IsNullOrEmpty(d) ? Path.Combine(Directory.GetCurrentDirectory(), "save") : Path.GetFullPath(d);
            }
        }
        static string FilePath => Path.Combine(Folder, "PlayerPrefs.txt");

        static Dictionary<string, (char, string)> D
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, (char, string)>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length == 3 && p[1].Length == 1) data[Unesc(p[0])] = (p[1][0], Unesc(p[2]));
                    }
                return data;
            }
        }

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        internal static void Drop() => data = null;

        public static void Save()
        {
            if (data == null) return;
            Directory.CreateDirectory(Folder);
            var tmp = FilePath + ".tmp";
            File.WriteAllLines(tmp, data.Select(kv => Esc(kv.Key) + "\t" + kv.Value.type + "\t" + Esc(kv.Value.value)));
            File.Move(tmp, FilePath, true);
        }

        /// <summary>
        /// Each Set rewrites the whole file at once through Save. Unity keeps changes in memory and
        /// writes them only on Save or when the application quits.
        /// </summary>
        static void Set(string key, char type, string value) { D[key] = (type, value); Save(); }
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));

        public static int GetInt(string key, int defaultValue = 0) =>
            D.TryGetValue(key, out var v) && v.Item1 == 'i' && int.TryParse(v.Item2, NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            D.TryGetValue(key, out var v) && v.Item1 == 'f' && float.TryParse(v.Item2, NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : defaultValue;
    }
}
