// Stand-in for the Unity engine (plain replacement so the project's code runs): Resources, AssetBundle, the prefab/asset JSON loader, Instantiate's copier.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> cache = new Dictionary<string, List<Object>>();
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance) { return LoadFile(Path.Combine(EngineHost.DataRoot, "Resources", path), systemTypeInstance ?? typeof(Object)); }

        static readonly string[] textExt = { ".xml", ".txt", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".exr", ".tif" };
        static readonly string[] audioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        static readonly string[] fontExt = { ".ttf", ".otf", ".fontsettings" };

        // loads "<pathWithoutExtension>.*" as an asset of the given type (cached); null when missing or of another type
        internal static Object LoadFile(string pathNoExt, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type)) return (LoadFile(pathNoExt, typeof(GameObject)) as GameObject)?.GetComponent(type);
            var full = Path.GetFullPath(pathNoExt);
            if (cache.TryGetValue(full, out var list)) { var hit = list.FirstOrDefault(o => Object.Alive(o) && type.IsInstanceOfType(o)); if (hit != null) return hit; }
            var dir = Path.GetDirectoryName(full); var baseName = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f).ToList();
            if (files.Count == 0) return null;
            Object result = null;
            try { result = Create(files, baseName, type); }
            catch (Exception ex) { Debug.LogError("Resources: cannot load " + full + ": " + ex.Message); return null; }
            if (result == null || !type.IsInstanceOfType(result)) return null;
            if (!cache.TryGetValue(full, out list)) cache[full] = list = new List<Object>();
            list.Add(result);
            return result;
        }

        static string Ext(string f) { return Path.GetExtension(f).ToLowerInvariant(); }
        static Object Create(List<string> files, string name, Type type)
        {
            string json = files.FirstOrDefault(f => Ext(f) == ".json");
            string text = files.FirstOrDefault(f => textExt.Contains(Ext(f)));
            if (typeof(Texture).IsAssignableFrom(type))
            {
                // When a texture is asked for, this stub turns any matching file into a Texture2D,
                // even a text or audio file, whereas Unity returns null when the asset at that
                // path was not imported as a texture.
                var img = files.FirstOrDefault(f => imageExt.Contains(Ext(f))) ?? files[0];
                var tex = new Texture2D(2, 2) { name = name };
                try { tex.ReadSize(File.ReadAllBytes(img)); } catch (IOException) { }
                return tex;
            }
            if (type == typeof(AudioClip)) return Clip(files.FirstOrDefault(f => audioExt.Contains(Ext(f))) ?? files[0], name);
            // This stub does not read the font file, so the Font carries only the name.
            if (type == typeof(Font)) return new Font(name);
            if (type == typeof(TextAsset)) return text == null ? null : Text(text, name);
            if (json != null)
            {
                var doc = JsonDocument.Parse(File.ReadAllText(json), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
                var root = doc.RootElement;
                bool prefab = root.ValueKind == JsonValueKind.Object && (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _));
                if (prefab && (type == typeof(Object) || type == typeof(GameObject))) return PrefabLoader.Load(root, name);
                if (!prefab && root.ValueKind == JsonValueKind.Object && root.TryGetProperty("type", out var tn) && type != typeof(GameObject))
                    return PrefabLoader.LoadObject(root, tn.GetString(), name);
            }
            if (type == typeof(Object))
            {
                if (text != null) return Text(text, name);
                var f = files[0];
                if (imageExt.Contains(Ext(f))) return Create(files, name, typeof(Texture2D));
                if (audioExt.Contains(Ext(f))) return Clip(f, name);
                if (fontExt.Contains(Ext(f))) return new Font(name);
            }
            return null;
        }
        static TextAsset Text(string file, string name) { return new TextAsset(File.ReadAllText(file)) { name = name }; }
        static AudioClip Clip(string file, string name)
        {
            // This stub gives every clip a length of one second and reads the real length only
            // from a WAV header, and it loads no samples, while Unity's clip length is the real
            // duration of the audio.
            var clip = new AudioClip { name = name, length = 1f };
            try
            {
                var d = File.ReadAllBytes(file);
                // RIFF/WAVE: length from the byte rate and the data chunk's size
                if (d.Length > 44 && d[0] == 'R' && d[1] == 'I' && d[8] == 'W')
                {
                    int byteRate = BitConverter.ToInt32(d, 28), pos = 12;
                    while (pos + 8 <= d.Length)
                    {
                        int size = BitConverter.ToInt32(d, pos + 4);
                        if (d[pos] == 'd' && d[pos + 1] == 'a' && d[pos + 2] == 't' && d[pos + 3] == 'a') { if (byteRate > 0) clip.length = size / (float)byteRate; break; }
                        pos += 8 + size;
                    }
                }
            }
            catch (IOException) { }
            return clip;
        }
    }

    public class AssetBundle : Object
    {
        string folder;
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// In this stub the path names a folder of loose files rather than a bundle file, and
        /// LoadAsset finds assets in that folder by name through Resources.LoadFile.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            var full = Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(EngineHost.DataRoot, path));
            if (!Directory.Exists(full)) { Debug.LogError("AssetBundle.LoadFromFile(), missing bundle: " + path); return null; }
            // This stub hands back the same bundle when one that is still loaded is requested
            // again, whereas Unity logs an error and returns null when the same bundle is loaded
            // twice.
            if (loaded.TryGetValue(full, out var b) && Alive(b)) return b;
            return loaded[full] = new AssetBundle { folder = full, name = Path.GetFileName(full.TrimEnd('/', '\\')) };
        }
        public Object LoadAsset(string name, Type type) { return Resources.LoadFile(Path.Combine(folder, name), type ?? typeof(Object)); }
    }

    // prefab and asset JSON -> objects (prefab objects are assets: they never wake)
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = Type.GetType(name);
            if (t == null)
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = asm.GetType(name) ?? asm.GetType(name.Replace('.', '+'));
                    if (t != null) break;
                }
            if (t == null)
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .FirstOrDefault(x => x.FullName != null && x.FullName.Replace('+', '.') == name);
            return types[name] = t;
        }

        internal static Object LoadObject(JsonElement root, string typeName, string name)
        {
            var type = FindType(typeName);
            if (type == null || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) throw new InvalidDataException("unknown asset type " + typeName);
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            var ctx = new Ctx { asset = name };
            Fill(o, root, ctx, "type");
            ctx.Finish();
            if (o is ScriptableObject) { Messages.CallAny(o, "Awake"); Messages.CallAny(o, "OnEnable"); }
            return o;
        }

        internal static GameObject Load(JsonElement root, string name)
        {
            EngineHost.loadingAsset++;
            try
            {
                var ctx = new Ctx { asset = name };
                var go = Build(root, null, ctx, name);
                ctx.root = go;
                foreach (var (obj, json) in ctx.fills) Fill(obj, json, ctx, "type");
                ctx.Finish();
                return go;
            }
            finally { EngineHost.loadingAsset--; }
        }

        class Ctx
        {
            public string asset;
            public GameObject root;
            public readonly List<(Object, JsonElement)> fills = new List<(Object, JsonElement)>();
            public readonly List<Action> late = new List<Action>();
            public void Finish() { foreach (var a in late) a(); }
        }

        static GameObject Build(JsonElement e, Transform parent, Ctx ctx, string defName)
        {
            var go = new GameObject(Str(e, "name") ?? defName);
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out var a) && a.ValueKind == JsonValueKind.False) go.active = false;
            if (e.TryGetProperty("layer", out var l)) go.layer = l.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(l.GetString()) : l.GetInt32();
            if (e.TryGetProperty("tag", out var tg)) go.tag = tg.GetString();
            if (e.TryGetProperty("position", out var p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), ctx);
            if (e.TryGetProperty("rotation", out var r)) go.transform.localRotation = (Quaternion)Convert(r, typeof(Quaternion), ctx);
            if (e.TryGetProperty("scale", out var s)) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3), ctx);
            var claimed = new HashSet<Component>();
            if (e.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var tn = Str(c, "type");
                    var type = tn == null ? null : FindType(tn);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Prefab " + ctx.asset + ": unknown component type " + tn); continue; }
                    // a component added already by [RequireComponent] is the one the data describes
                    var comp = go.components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                    claimed.Add(comp);
                    ctx.fills.Add((comp, c));
                }
            if (e.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateArray()) Build(c, go.transform, ctx, "GameObject");
            return go;
        }
        static string Str(JsonElement e, string key) { return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null; }

        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static void Fill(object target, JsonElement json, Ctx ctx, string skip)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            var type = target.GetType();
            foreach (var prop in json.EnumerateObject())
            {
                if (prop.Name == skip) continue;
                MemberInfo m = null;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = (MemberInfo)t.GetField(prop.Name, Inst) ?? t.GetProperty(prop.Name, Inst);
                if (m is PropertyInfo pi && !pi.CanWrite) m = null;
                if (m == null) { Debug.LogWarning("Prefab " + ctx.asset + ": " + type.Name + " has no member " + prop.Name); continue; }
                var mt = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
                var value = prop.Value;
                if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("ref", out _) && ctx.root == null)
                    continue;
                object v;
                try { v = Convert(value, mt, ctx); }
                catch (Exception ex) { Debug.LogError("Prefab " + ctx.asset + ": " + type.Name + "." + prop.Name + ": " + ex.Message); continue; }
                if (m is FieldInfo fi) fi.SetValue(target, v); else ((PropertyInfo)m).SetValue(target, v);
            }
        }

        static float F(JsonElement e) { return e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : float.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture); }
        static float[] Fs(JsonElement e) { return e.EnumerateArray().Select(F).ToArray(); }

        static object Convert(JsonElement e, Type t, Ctx ctx)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
                return System.Convert.ChangeType(e.ValueKind == JsonValueKind.String ? (object)e.GetString() : e.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(Vector3)) { var a = Fs(e); return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0); }
            if (t == typeof(Vector2)) { var a = Fs(e); return new Vector2(a[0], a[1]); }
            if (t == typeof(Quaternion)) { var a = Fs(e); return a.Length == 4 ? new Quaternion(a[0], a[1], a[2], a[3]) : Quaternion.Euler(a[0], a[1], a[2]); }
            if (t == typeof(Color)) { var a = Fs(e); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1f); }
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("ref", out var rf)) return Ref(rf.GetString(), t, ctx);
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("res", out var rs))
            {
                var o = Resources.Load(rs.GetString(), typeof(Object).IsAssignableFrom(t) ? t : typeof(Object));
                if (o == null) Debug.LogWarning("Prefab " + ctx.asset + ": missing resource " + rs.GetString() + " (" + t.Name + ")");
                return o;
            }
            if (t == typeof(object))
            {
                switch (e.ValueKind)
                {
                    case JsonValueKind.String: return e.GetString();
                    case JsonValueKind.True: return true;
                    case JsonValueKind.False: return false;
                    case JsonValueKind.Number: return e.TryGetInt32(out var i) ? (object)i : (float)e.GetDouble();
                    default: return null;
                }
            }
            if (e.ValueKind == JsonValueKind.Array)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && t.GetGenericArguments()[0].Name == "EventDelegate")
                    return DelegateList(e, t, ctx);
                if (t.IsArray)
                {
                    var et = t.GetElementType(); var items = e.EnumerateArray().ToArray();
                    var arr = Array.CreateInstance(et, items.Length);
                    for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i], et, ctx), i);
                    return arr;
                }
                if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
                {
                    var et = t.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var item in e.EnumerateArray()) list.Add(Convert(item, et, ctx));
                    return list;
                }
                if (typeof(Events.UnityEventBase).IsAssignableFrom(t))
                {
                    var ev = (Events.UnityEventBase)Activator.CreateInstance(t);
                    foreach (var item in e.EnumerateArray())
                    {
                        var path = Str(item, "target") ?? ""; var method = Str(item, "method"); var args = Args(item, ctx);
                        ctx.late.Add(() => ev.AddPersistent(Target(path, method, ctx), method, args));
                    }
                    return ev;
                }
            }
            if (e.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(t))
            {
                var o = t.IsValueType ? Activator.CreateInstance(t) : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
                Fill(o, e, ctx, null);
                return o;
            }
            throw new InvalidDataException("cannot read " + e.ValueKind + " as " + t.Name);
        }

        static object[] Args(JsonElement item, Ctx ctx)
        {
            if (!item.TryGetProperty("args", out var a)) return new object[0];
            return a.EnumerateArray().Select(x => Convert(x, typeof(object), ctx) ?? (x.ValueKind == JsonValueKind.Object && x.TryGetProperty("ref", out var r) ? Ref(r.GetString(), typeof(GameObject), ctx) : null)).ToArray();
        }
        static MonoBehaviour Target(string path, string method, Ctx ctx)
        {
            var t = ctx.root.transform.Find(path ?? "");
            if (t == null) { Debug.LogError("Prefab " + ctx.asset + ": missing delegate target " + path); return null; }
            var mb = t.GetComponents<MonoBehaviour>().FirstOrDefault(c => Messages.Find(c.GetType(), method, -1) != null || HasMethod(c.GetType(), method));
            if (mb == null) Debug.LogError("Prefab " + ctx.asset + ": no component on " + path + " has method " + method);
            return mb;
        }
        static bool HasMethod(Type t, string m) { for (; t != null; t = t.BaseType) if (t.GetMethods(Inst).Any(x => x.Name == m)) return true; return false; }
        static object DelegateList(JsonElement e, Type listType, Ctx ctx)
        {
            var et = listType.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(listType);
            foreach (var item in e.EnumerateArray())
            {
                var path = Str(item, "target") ?? ""; var method = Str(item, "method"); var args = Args(item, ctx);
                ctx.late.Add(() => list.Add(Activator.CreateInstance(et, Target(path, method, ctx), method, args)));
            }
            return list;
        }
        static object Ref(string path, Type t, Ctx ctx)
        {
            if (ctx.root == null) return null;
            var tr = ctx.root.transform.Find(path ?? "");
            if (tr == null) { Debug.LogError("Prefab " + ctx.asset + ": missing ref " + path); return null; }
            if (t == typeof(GameObject) || t == typeof(Object) || t == typeof(object)) return tr.gameObject;
            if (typeof(Component).IsAssignableFrom(t))
            {
                var c = tr.GetComponent(t);
                if (c == null) Debug.LogError("Prefab " + ctx.asset + ": no " + t.Name + " on " + path);
                return c;
            }
            throw new InvalidDataException("a ref cannot fill a " + t.Name);
        }
    }

    // Instantiate: copies of the hierarchy and of the serialized state, references inside remapped
    internal static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            map[src] = go; map[src.transform] = go.transform;
            go.active = src.active; go.layer = src.layer; go.tag = src.tag;
            var st = src.transform; var dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                EngineHost.components.Add(n);
                map[c] = n;
            }
            foreach (var ch in st.children.ToArray())
            {
                var cc = CloneTree(ch.gameObject, map);
                cc.transform.SetParent(dt, false);
            }
            return go;
        }

        internal static void CopyState(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
            if (src is Collider c) ((Collider)dst).enabled = c.enabled;
            if (src is Renderer r) ((Renderer)dst).enabled = r.enabled;
        }
        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.Name.Contains("k__BackingField")) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(CopyValue(x, map));
                return n;
            }
            if ((t.IsDefined(typeof(SerializableAttribute), false) || t.Name == "EventDelegate") && !typeof(Delegate).IsAssignableFrom(t))
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyState(v, n, map);
                return n;
            }
            // This stub shares any other reference object held in a serialized field between the
            // source and the copy, such as a Dictionary in a public field, whereas Unity does not
            // serialize such types, so its copy keeps the value its own field initializer made.
            return v;
        }
    }
}
