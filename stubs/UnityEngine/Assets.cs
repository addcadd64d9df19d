// Stand-in for Unity's assets: Resources, TextAsset, Texture2D, Sprite, AudioClip, Material, Shader, Font,
// AssetBundle and WWW; views (.prefab text) become template GameObjects kept out of the scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets from files under the Resources folder and from one-file text bundles, and
    /// caches each loaded file separately for plain and sprite requests. Image, font and audio
    /// assets carry only a name, and an image also its PNG size, never their content.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        // Takes the size from a PNG header; other images keep the current size.
        public bool LoadImage(byte[] data)
        {
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            // No pixels are decoded and the result is always true, unlike Unity, where LoadImage
            // fills the texture and returns false for data it cannot read.
            return true;
        }
    }

    // What Load<Sprite> gives for an image: named after it.
    public class Sprite : Object
    {
        /// <summary>
        /// The sprite holds only the texture's name, with no texture or rectangle behind it as a
        /// Unity sprite has.
        /// </summary>
        internal static Sprite Of(Texture2D t) => new Sprite { name = t.name };
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Always 0 in this stub, where Unity gives the clip's duration in seconds.
        /// </summary>
        public float length { get; }
    }

    public class Font : Object { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // An unknown name makes and keeps a new shader, unlike Unity's Shader.Find, which
            // returns null.
            lock (shaders)
                return shaders.TryGetValue(name, out var s) ? s : shaders[name] = new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { name = shader?.name ?? ""; }
        T Get<T>(string key, T def) => props.TryGetValue(key, out var v) && v is T t ? t : def;
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST", Vector2.zero);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] Texts = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };
        static readonly string[] Images = { ".png", ".jpg", ".jpeg" };
        static readonly string[] Sounds = { ".mp3", ".ogg", ".wav" };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        // From Host.AssetsPath/Resources; the path has no extension.
        public static Object Load(string path, Type type)
        {
            var dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var stem = Path.GetFileName(path);
            // A name that includes the file's extension also matches here, which Unity's
            // Resources.Load does not accept.
            foreach (var file in Directory.GetFiles(dir).Where(f => Same(Path.GetFileNameWithoutExtension(f), stem) || Same(Path.GetFileName(f), stem)).OrderBy(f => f))
            {
                var key = file + "|" + (type == typeof(Sprite) ? "sprite" : "");
                if (!cache.TryGetValue(key, out var asset) || asset == null)
                {
                    asset = FromFile(file, type == typeof(Sprite));
                    if (asset == null) continue;
                    asset.asset = true;
                    cache[key] = asset;
                }
                if (type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static Object FromFile(string file, bool sprite)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            var name = Path.GetFileNameWithoutExtension(file);
            Object o;
            if (ext == ".prefab") o = View.Parse(name, File.ReadAllLines(file));
            else if (Texts.Contains(ext)) o = new TextAsset(File.ReadAllBytes(file));
            else if (Images.Contains(ext))
            {
                var t = new Texture2D(2, 2) { name = name, asset = true };
                t.LoadImage(File.ReadAllBytes(file));
                o = sprite ? Sprite.Of(t) : t;
            }
            else if (Sounds.Contains(ext)) o = new AudioClip();
            else return null;
            o.name = name;
            return o;
        }

        /// <summary>
        /// Returns a fresh operation and unloads nothing; the cache keeps every loaded asset until
        /// Host.Reset clears it, unlike Unity, which frees unused assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    // The text view format (formats.md): one object a line, two spaces an indent level.
    internal static class View
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Parse(string name, IEnumerable<string> lines)
        {
            var stack = new List<GameObject>();
            GameObject root = null;
            foreach (var raw in lines)
            {
                var line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                int indent = line.Length - line.TrimStart(' ').Length, depth = indent / 2;
                var go = Line(line.Substring(indent));
                go.asset = true;
                if (root == null) { root = go; stack.Add(go); continue; }
                depth = Math.Clamp(depth, 1, stack.Count);
                var parent = stack[depth - 1];
                go.transform.parentT = parent.transform;
                parent.transform.children.Add(go.transform);
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
            }
            if (root == null) root = new GameObject(name, false);
            return root;
        }

        static GameObject Line(string line)
        {
            string text = null;
            int textAt = line.IndexOf(" text=", StringComparison.Ordinal);
            if (line.StartsWith("text=")) textAt = -1;
            if (textAt >= 0) { text = line.Substring(textAt + 6); line = line.Substring(0, textAt); }
            bool inactive = line.StartsWith("-");
            if (inactive) line = line.Substring(1);
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
            var head = words[0];
            words.RemoveAt(0);
            bool comps = head.EndsWith(":");
            var go = new GameObject(comps ? head.TrimEnd(':') : head, false) { active = !inactive };
            var t = go.transform;
            foreach (var w in words)
            {
                int eq = w.IndexOf('=');
                if (eq < 0)
                {
                    var type = Find(w);
                    if (type == null) Debug.LogWarning($"View {go.name}: no component type {w}");
                    else go.AddComponent(type);
                    continue;
                }
                var v = w.Substring(eq + 1).Split(',');
                var vec = new Vector2(float.Parse(v[0], System.Globalization.CultureInfo.InvariantCulture),
                    v.Length > 1 ? float.Parse(v[1], System.Globalization.CultureInfo.InvariantCulture) : 0);
                switch (w.Substring(0, eq))
                {
                    case "size": t.size = vec; break;
                    case "pos": t.anchored = vec; break;
                    case "pivot": t.piv = vec; break;
                }
            }
            if (text != null)
            {
                var label = go.GetComponent<Text>();
                if (label != null) label.text = text;
                else { var f = go.GetComponent<InputField>(); if (f != null) f.SetTextWithoutNotify(text); }
            }
            return go;
        }

        // A component class by simple name: the engine's namespaces first, then the loaded assemblies.
        static Type Find(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var t) && t != null) return t;
                var engine = typeof(Object).Assembly;
                t = new[] { "UnityEngine.UI.", "UnityEngine.", "UnityEngine.EventSystems." }.Select(ns => engine.GetType(ns + name)).FirstOrDefault(x => x != null);
                t ??= AppDomain.CurrentDomain.GetAssemblies().Where(a => a != engine && !a.IsDynamic)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                    .Where(x => x.Name == name && typeof(Component).IsAssignableFrom(x)).OrderBy(x => x.Namespace == null ? 0 : 1).FirstOrDefault();
                return types[name] = t;
            }
        }
    }

    // A bundle is one text file of named sections (formats.md): @@text, @@view, @@image, @@font, @@audio.
    public class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();
        readonly Dictionary<Object, Sprite> sprites = new Dictionary<Object, Sprite>();

        internal static AssetBundle LoadFromMemory(byte[] binary, string name)
        {
            if (binary == null) return null;
            var text = Encoding.UTF8.GetString(binary).TrimStart('\uFEFF');
            if (!text.StartsWith("@@")) return null;
            var bundle = new AssetBundle { name = name };
            var lines = text.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            for (int i = 0; i < lines.Count;)
            {
                var head = lines[i++].Substring(2).Trim();
                int sp = head.IndexOf(' ');
                string kind = sp < 0 ? head : head.Substring(0, sp), id = sp < 0 ? "" : head.Substring(sp + 1).Trim();
                var body = new List<string>();
                while (i < lines.Count && !lines[i].StartsWith("@@")) body.Add(lines[i++]);
                if (i == lines.Count && body.Count > 0 && body[body.Count - 1] == "") body.RemoveAt(body.Count - 1);
                Object o = kind switch
                {
                    "text" => new TextAsset(string.Join("\n", body)),
                    "view" => View.Parse(id, body),
                    "image" => new Texture2D(2, 2),
                    "font" => new Font(),
                    "audio" => new AudioClip(),
                    _ => null,
                };
                if (o == null) { Debug.LogWarning($"Bundle {name}: unknown section @@{kind}"); continue; }
                o.name = id;
                o.asset = true;
                bundle.assets.Add(o);
            }
            return bundle;
        }

        IEnumerable<Object> Live => assets.Where(a => !a.destroyed);
        Sprite SpriteOf(Object o)
        {
            lock (sprites)
            {
                if (!sprites.TryGetValue(o, out var s)) { s = Sprite.Of((Texture2D)o); s.asset = true; sprites[o] = s; }
                return s;
            }
        }

        public Object[] LoadAllAssets() => Live.ToArray();
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type)
        {
            var hit = Live.FirstOrDefault(a => string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase)
                && (type.IsInstanceOfType(a) || (type == typeof(Sprite) && a is Texture2D)));
            return hit != null && type == typeof(Sprite) && hit is Texture2D ? SpriteOf(hit) : hit;
        }
    }

    // file:// URLs read from disk, http(s) through HttpClient, on a background task.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool done;
        byte[] data;
        AssetBundle bundle;
        public string url { get; }
        public string error { get; private set; }
        public bool isDone => done;
        /// <summary>
        /// Only 0 until done and 1 after, with none of the partial progress that Unity's WWW
        /// reports.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(url);
                    if (uri.IsFile) data = await File.ReadAllBytesAsync(uri.LocalPath);
                    else
                    {
                        using var resp = await http.GetAsync(uri);
                        data = await resp.Content.ReadAsByteArrayAsync();
                        if (!resp.IsSuccessStatusCode) error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
                    }
                }
                catch (Exception e) { error = e.Message; data = null; }
                done = true;
            });
        }
        public byte[] bytes => done ? data ?? Array.Empty<byte>() : Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(bytes);
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && done && error == null)
                    bundle = AssetBundle.LoadFromMemory(data, Path.GetFileName(new Uri(url).LocalPath));
                return bundle;
            }
        }
        /// <summary>
        /// Does nothing in this stub, so a running download goes on to its end, while Unity's
        /// Dispose aborts it.
        /// </summary>
        public void Dispose() { }
    }
}
