// Stand-in for Unity's asset side: Resources.Load over the folders named Resources under Assets/, the JSON prefab
// format described in shared/DESIGN.md, and the clone that Object.Instantiate makes of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
        internal static void ClearCache() { sCache.Clear(); }

        static string Find(string path, params string[] extensions)
        {
            string assets = Path.Combine(Engine.ProjectRoot, "Assets");
            if (!Directory.Exists(assets)) return null;
            foreach (string dir in Directory.GetDirectories(assets, "Resources", SearchOption.AllDirectories))
                foreach (string ext in extensions)
                {
                    string file = Path.Combine(dir, path + ext);
                    if (File.Exists(file)) return file;
                }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            // Text assets skip the cache, so each call makes a new TextAsset; Unity returns the
            // same asset object for the same path.
            if (type == typeof(TextAsset))
            {
                string text = Find(path, ".json", ".txt");
                return text == null ? null : new TextAsset(File.ReadAllText(text)) { name = Path.GetFileNameWithoutExtension(text) };
            }
            string key = type.Name + ":" + path;
            if (sCache.TryGetValue(key, out Object cached)) return cached;
            Object asset = null;
            if (type == typeof(GameObject))
            {
                string file = Find(path, ".prefab");
                if (file != null) asset = Prefab.Load(file);
            }
            else if (type == typeof(U2D.SpriteAtlas))
            {
                string file = Find(path, ".spriteatlas");
                if (file != null) asset = new U2D.SpriteAtlas(JsonSerializer.Deserialize<List<string>>(File.ReadAllText(file)));
            }
            else if (type == typeof(Material))
            {
                // Only the file's existence is checked: the material, like the physic material
                // below, holds just its name and none of the properties Unity would load from the
                // asset.
                if (Find(path, ".mat") != null) asset = new Material(Path.GetFileName(path));
            }
            else if (type == typeof(PhysicMaterial))
            {
                if (Find(path, ".physicMaterial") != null) asset = new PhysicMaterial { name = Path.GetFileName(path) };
            }
            else if (type.IsAssignableFrom(typeof(Texture2D)))
            {
                // A .png placeholder: its size from the IHDR header, its pixels blank.
                string file = Find(path, ".png");
                if (file != null)
                {
                    byte[] png = File.ReadAllBytes(file);
                    asset = new Texture2D(BigEndian(png, 16), BigEndian(png, 20));
                }
            }
            // Any other type, Sprite included, gives null here; Unity loads any asset type it
            // finds under a Resources folder.
            if (asset != null) { asset.name = Path.GetFileName(path); sCache[key] = asset; }
            return asset;
        }
        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
    }

    internal static class Prefab
    {
        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        static Type FindType(string name)
        {
            if (sTypes.TryGetValue(name, out Type t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                t = types.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.Name == name || x.FullName == name));
                if (t != null) break;
            }
            sTypes[name] = t;
            return t;
        }

        // A prefab asset: a hierarchy outside the scene, whose scripts never run.
        internal static GameObject Load(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Build(doc.RootElement, null, fields);
                foreach (KeyValuePair<Component, JsonElement> f in fields) SetFields(f.Key, f.Value, root);
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> fields)
        {
            bool rect = e.TryGetProperty("size", out JsonElement size);
            GameObject go = new GameObject(e.GetProperty("name").GetString(), false, rect);
            if (e.TryGetProperty("active", out JsonElement active)) go.mActiveSelf = active.GetBoolean();
            if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = Math.Max(0, LayerMask.NameToLayer(layer.GetString()));
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            Transform t = go.transform;
            if (e.TryGetProperty("pos", out JsonElement pos)) t.localPosition = (Vector3)ToValue(pos, typeof(Vector3), null);
            if (e.TryGetProperty("rot", out JsonElement rot)) t.localRotation = Quaternion.Euler((Vector3)ToValue(rot, typeof(Vector3), null));
            if (e.TryGetProperty("scale", out JsonElement scale)) t.localScale = (Vector3)ToValue(scale, typeof(Vector3), null);
            if (rect) ((RectTransform)t).sizeDelta = (Vector2)ToValue(size, typeof(Vector2), null);
            if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = FindType(typeName);
                    if (type == null) { Debug.LogError("Prefab " + go.name + ": no component type " + typeName); continue; }
                    Component comp = (Component)Activator.CreateInstance(type, true);
                    go.AddLoadedComponent(comp);
                    fields.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) Build(c, t, fields);
            return go;
        }

        static void SetFields(Component comp, JsonElement e, GameObject root)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "type") continue;
                if (comp is Animator an && p.Name == "clips") { an.LoadClips(p.Value); continue; }
                MemberInfo m = Member(comp.GetType(), p.Name);
                if (m == null) { Debug.LogError("Prefab " + root.name + ": " + comp.GetType().Name + " has no member " + p.Name); continue; }
                Type type = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
                object value = ToValue(p.Value, type, root);
                if (m is FieldInfo fi) fi.SetValue(comp, value); else ((PropertyInfo)m).SetValue(comp, value);
            }
        }

        static MemberInfo Member(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite) return p;
                FieldInfo f = t.GetField(name, flags);
                if (f != null) return f;
            }
            return null;
        }

        static object ToValue(JsonElement e, Type type, GameObject root)
        {
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type == typeof(int)) return e.GetInt32();
            if (type == typeof(float)) return e.GetSingle();
            if (type.IsEnum) return Enum.Parse(type, e.GetString());
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Quaternion))
            {
                float[] v = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                float At(int i, float d) { return i < v.Length ? v[i] : d; }
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Quaternion)) return Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
                return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
            }
            if (type == typeof(Sprite)) return Sprite.Named(e.GetString());
            if (type == typeof(Material)) return new Material(e.GetString());
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = e.GetString();
                Transform t = root.transform.Find(path);
                if (t == null) t = root.transform.SelfAndDescendants().FirstOrDefault(x => x.name == path);
                if (t == null) { Debug.LogError("Prefab " + root.name + ": no object " + path); return null; }
                if (type == typeof(GameObject)) return t.gameObject;
                return t.gameObject.GetComponent(type);
            }
            throw new NotSupportedException("Prefab value of type " + type.Name);
        }

        // Clones a hierarchy like Unity: new component instances (constructors and field initialisers run), the
        // serialized fields copied, references inside the hierarchy pointed at the clones, private state not copied.
        internal static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = CloneObjects(source, null, map);
            foreach (KeyValuePair<object, object> kv in map.ToArray())
                if (kv.Key is Component src && !(src is Transform)) CopyFields(src, (Component)kv.Value, map);
            return clone;
        }

        static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, false, source.transform is RectTransform);
            go.mActiveSelf = source.mActiveSelf; go.layer = source.layer; go.tag = source.tag;
            Transform s = source.transform, t = go.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (s is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            if (parent != null) { t.mParent = parent; parent.mChildren.Add(t); }
            map[source] = go; map[s] = t;
            foreach (Component c in source.mComponents)
            {
                if (c is Transform || c.mDestroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AddLoadedComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.mChildren) CloneObjects(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            object obj = Activator.CreateInstance(v.GetType());
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
