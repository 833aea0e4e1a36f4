// Stand-in for the Unity engine (UnityEngine): Instantiate's copies, Resources (the data tables
// read from disk; blank placeholders for art, sound and prefabs), PlayerPrefs kept in a file, and
// the asset types. Not Unity's code.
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
    /// <summary>
    /// Stands in for Unity's asset loading, saved settings and Instantiate. Resources.Load reads
    /// text assets from a Resources folder under Application.dataPath and hands out blank objects
    /// for the other asset types, caching each result by type and path. PlayerPrefs keeps tagged
    /// strings in a JSON file. Cloner copies a GameObject tree and then points any reference into
    /// that tree at the matching copy.
    /// </summary>
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    [Flags] public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode { get; set; }
        /// <summary>
        /// Always 1 here, whatever the texture, where Unity gives the texture's real size in
        /// pixels; so every Sprite's rect here is 1x1.
        /// </summary>
        public virtual int width { get { return 1; } }
        public virtual int height { get { return 1; } }
    }
    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D { name = "UnityWhite" };
    }

    /// <summary>Blank placeholder art: a 1x1 sprite named after its path.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; } = new Texture2D();
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    /// <summary>Blank placeholder sound: it holds no samples, so it lasts no time.</summary>
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, where Unity's Shader.Find gives null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public bool doubleSidedGI { get; set; }
        public bool enableInstancing { get; set; }
        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; }
        public void SetInt(string name, int value) { properties[name] = value; }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>
        /// A text asset is read from Resources/ beside the program; sprites, sounds, materials and
        /// textures are blank placeholders; a prefab is a placeholder prefab named after the path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out var asset)) return asset;
            string assetName = path.Substring(path.LastIndexOf('/') + 1);
            // Unlike Unity, where a missing path gives null for any type, only a text lookup
            // (Object or TextAsset) can give null here, when no file in the folder has that name
            // without its extension. A GameObject, sprite, sound, material or texture request
            // always gives a placeholder, and an untyped Load finds only text files.
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string file = TextFile(path);
                if (file != null) asset = new TextAsset(File.ReadAllText(file)) { name = assetName };
            }
            else if (type == typeof(GameObject)) asset = Placeholders.Prefab(assetName);
            else if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material) || typeof(Texture).IsAssignableFrom(type))
            {
                asset = type == typeof(Material) ? new Material(Shader.Find("UI/Default")) : (Object)Activator.CreateInstance(type);
                asset.name = assetName;
            }
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        static string TextFile(string path)
        {
            string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            string stem = Path.GetFileName(path);
            return Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem);
        }
    }

    /// <summary>Saved settings, kept in a file under the user's config folder as Unity does on Linux.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        internal static string Folder
        {
            get
            {
                string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                if (string.IsNullOrEmpty(config))
                    config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
                return Path.Combine(config, "unity3d", "DefaultCompany", "Game");
            }
        }
        static string FilePath { get { return Path.Combine(Folder, "prefs"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? values;
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every change is written to disk at once, DeleteKey and DeleteAll included, while
            // Unity keeps changes in memory until Save or quit. The file is JSON of tagged strings
            // such as "i:5", not Unity's own format.
            Save();
        }
        static string Get(string key, char kind)
        {
            return Values.TryGetValue(key, out var v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            var v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, 's') ?? defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>
    /// Placeholders for the prefabs and scene objects that are not in the repository.
    /// </summary>
    internal static class Placeholders
    {
        static Dictionary<string, Type> behaviourTypes;

        static Type BehaviourType(string name)
        {
            if (behaviourTypes == null)
            {
                behaviourTypes = new Dictionary<string, Type>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly == typeof(Object).Assembly) continue;
                    Type[] types;
                    try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types)
                        if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !behaviourTypes.ContainsKey(t.Name))
                            behaviourTypes[t.Name] = t;
                }
            }
            return behaviourTypes.TryGetValue(name, out var type) ? type : null;
        }

        /// <summary>
        /// A prefab named after its path. When one of the game's behaviours has that name, the
        /// prefab carries it with its serialized object fields filled by blank controls.
        /// </summary>
        internal static GameObject Prefab(string name)
        {
            var go = new GameObject(name, true) { placeholder = true };
            var type = BehaviourType(name);
            if (type != null) Fill((MonoBehaviour)go.AddComponent(type), 0);
            return go;
        }

        internal static Transform Blank(string name, Transform parent)
        {
            var go = new GameObject(name, parent.gameObject.isAsset) { placeholder = true };
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        internal static bool IsGameType(Type t) { return t.Assembly != typeof(Object).Assembly; }

        static void Fill(MonoBehaviour mb, int depth)
        {
            foreach (var field in Cloner.SerializedFields(mb.GetType()))
            {
                var type = field.FieldType;
                if (field.GetValue(mb) != null) continue;
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) continue;
                if (type.IsAbstract || (IsGameType(type) && depth >= 3)) continue;
                var holder = Blank("_" + field.Name, mb.transform);
                var control = Blank(field.Name, holder).gameObject;
                object value;
                if (type == typeof(GameObject)) value = control;
                else if (typeof(Transform).IsAssignableFrom(type)) value = control.transform;
                else if (typeof(UI.Selectable).IsAssignableFrom(type))
                {
                    var image = control.AddComponent<UI.Image>();
                    var selectable = (UI.Selectable)control.AddComponent(type);
                    selectable.targetGraphic = image;
                    value = selectable;
                }
                else value = control.AddComponent(type);
                if (value is MonoBehaviour inner && IsGameType(type)) Fill(inner, depth + 1);
                field.SetValue(mb, value);
            }
        }

        /// <summary>
        /// Whether a placeholder answers a GetComponent for a type it lacks by adding a blank one:
        /// engine components only, no controls that take clicks, and one graphic at most.
        /// </summary>
        internal static bool CanAdd(GameObject go, Type type)
        {
            if (IsGameType(type) || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return false;
            if (typeof(Transform).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type)) return false;
            if (typeof(EventSystems.EventTrigger).IsAssignableFrom(type)) return false;
            if (typeof(UI.Graphic).IsAssignableFrom(type) && go.FindComponent(typeof(UI.Graphic)) != null) return false;
            return true;
        }
    }

    /// <summary>
    /// Instantiate's copy: the object with its whole hierarchy, keeping what Unity serializes and
    /// pointing references into the copied hierarchy at the copies.
    /// </summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Clone(Object original, Transform parent, bool noParent)
        {
            GameObject source = original is GameObject g ? g : original is Component c ? c.gameObject : null;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");
            var map = new Dictionary<Object, Object>();
            var copy = CopyObject(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);

            foreach (var t in Descendants(copy.transform)) t.gameObject.isAsset = false;
            if (noParent)
            {
                copy.transform.localPosition = source.transform.position;
                copy.transform.localScale = source.transform.lossyScale;
                PlayerLoop.roots.Add(copy.transform);
            }
            else
            {
                copy.transform.parentTransform = parent;
                if (parent != null) parent.children.Add(copy.transform);
                else PlayerLoop.roots.Add(copy.transform);
            }
            copy.name = source.name + "(Clone)";
            if (copy.activeInHierarchy) PlayerLoop.ActivationChanged(copy, true);
            return map[original];
        }

        static IEnumerable<Transform> Descendants(Transform t)
        {
            yield return t;
            foreach (var child in t.children)
                foreach (var d in Descendants(child)) yield return d;
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true) { placeholder = source.placeholder };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            var from = (RectTransform)source.transform;
            var to = (RectTransform)go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localEulerAngles = from.localEulerAngles;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            foreach (var component in source.components)
            {
                if (component is Transform || component.destroyed) continue;
                var c = (Component)Activator.CreateInstance(component.GetType(), true);
                c.Attach(go);
                go.components.Add(c);
                map[component] = c;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyObject(child.gameObject, map);
                childCopy.transform.parentTransform = to;
                to.children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>
        /// The fields Unity serializes: for the game's classes the public and [SerializeField]
        /// instance fields; for engine components their state (minus [NonSerialized]).
        /// </summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = !Placeholders.IsGameType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            return fieldCache[type] = list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Any non-generic struct counts as serializable here, where Unity serializes a custom
            // struct only when it is marked [Serializable].
            if (t.IsValueType) return !t.IsGenericType;
            // Through this recursion, jagged arrays and lists of lists pass as serializable,
            // though Unity does not serialize nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                var value = f.GetValue(from);
                if (!Placeholders.IsGameType(f.DeclaringType) && value != null && !Serializable(f.FieldType)) continue;
                f.SetValue(to, CopyValue(value, map));
            }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType) return value;
            // A plain class value is deep-copied field by field, private fields included unless
            // [NonSerialized], whereas Unity serializes only the public and [SerializeField]
            // fields of such a class.
            var clone = Activator.CreateInstance(type);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsNotSerialized) f.SetValue(clone, CopyValue(f.GetValue(value), map));
            return clone;
        }
    }
}
