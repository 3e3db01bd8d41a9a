// Stand-in for Unity's scene and prefab serialization: builds objects from the JSON node format (README) and deep-copies them for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Loader
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        class Scope
        {
            public GameObject root;                 // a prefab's root; null in a level
            public List<GameObject> roots = new List<GameObject>();
            public readonly List<Action> fills = new List<Action>();
        }

        public static GameObject BuildPrefab(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) return BuildPrefab(doc.RootElement);
        }
        static GameObject BuildPrefab(JsonElement node)
        {
            var scope = new Scope();
            scope.root = Build(node, null, scope);
            foreach (Action fill in scope.fills) fill();
            return scope.root;
        }

        public static List<GameObject> BuildLevel(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                var scope = new Scope();
                foreach (JsonElement node in doc.RootElement.GetProperty("objects").EnumerateArray())
                    scope.roots.Add(Build(node, null, scope));
                foreach (Action fill in scope.fills) fill();
                return scope.roots;
            }
        }

        static GameObject Build(JsonElement node, Transform parent, Scope scope)
        {
            var go = new GameObject(Str(node, "name") ?? "GameObject", true, node.TryGetProperty("rect", out JsonElement r) && r.GetBoolean());
            if (node.TryGetProperty("active", out JsonElement a) && !a.GetBoolean()) go.SetActive(false);
            if (node.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (node.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            Transform t = go.transform;
            if (parent != null) t.SetParent(parent, false);
            if (node.TryGetProperty("pos", out JsonElement pos)) t.localPosition = (Vector3)Convert(pos, typeof(Vector3), scope);
            if (node.TryGetProperty("rot", out JsonElement rot)) t.localRotation = Quaternion.Euler((Vector3)Convert(rot, typeof(Vector3), scope));
            if (node.TryGetProperty("scale", out JsonElement scale)) t.localScale = (Vector3)Convert(scale, typeof(Vector3), scope);
            if (node.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement comp in comps.EnumerateArray())
                {
                    Type type = FindType(comp.GetProperty("type").GetString());
                    Component c;
                    if (typeof(Transform).IsAssignableFrom(type)) c = t;
                    else
                    {
                        c = (Component)Activator.CreateInstance(type, true);
                        c.gameObject = go;
                        go.components.Add(c);
                    }
                    JsonElement values = comp;
                    scope.fills.Add(() => Fill(c, values, scope));
                }
            if (node.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Build(child, t, scope);
            return go;
        }

        static string Str(JsonElement node, string key)
        {
            return node.TryGetProperty(key, out JsonElement v) ? v.GetString() : null;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            string[] prefixes = { "", "UnityEngine.", "UnityEngine.UI.", "TMPro." };
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (string prefix in prefixes)
                {
                    t = asm.GetType(prefix + name);
                    if (t != null) return types[name] = t;
                }
            }
            if (LoadAppAssemblies()) return FindType(name);
            throw new ArgumentException("Unknown type in data: " + name);
        }

        // The game's assembly loads only when one of its types is first used: load the app's assemblies once, as Unity has them all.
        static bool appLoaded;
        static bool LoadAppAssemblies()
        {
            if (appLoaded) return false;
            appLoaded = true;
            foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try { Assembly.Load(AssemblyName.GetAssemblyName(file)); }
                catch (Exception) { }
            }
            return true;
        }

        static void Fill(object target, JsonElement values, Scope scope)
        {
            foreach (JsonProperty prop in values.EnumerateObject())
            {
                if (prop.Name == "type") continue;
                if (prop.Name == "enabled" && target is Behaviour b) { b.enabledFlag = prop.Value.GetBoolean(); continue; }
                SetMember(target, prop.Name, prop.Value, scope);
            }
        }

        static void SetMember(object target, string name, JsonElement value, Scope scope)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, scope, f.GetValue(target)));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, All);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, scope, p.CanRead ? p.GetValue(target) : null));
                    return;
                }
            }
            throw new ArgumentException("No member " + name + " on " + target.GetType().Name);
        }

        static float F(JsonElement a, int i) { return a.GetArrayLength() > i ? a[i].GetSingle() : 0f; }

        static object Convert(JsonElement v, Type type, Scope scope, object current = null)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                var evt = (Events.UnityEventBase)(current ?? Activator.CreateInstance(type, true));
                foreach (JsonElement call in v.EnumerateArray())
                {
                    JsonElement callNode = call;
                    var pc = new Events.PersistentCall
                    {
                        component = Str(call, "component"),
                        method = Str(call, "method"),
                        arg = call.TryGetProperty("arg", out JsonElement arg) ? (arg.ValueKind == JsonValueKind.String ? arg.GetString() : arg.GetRawText()) : null
                    };
                    pc.target = (GameObject)Convert(call.GetProperty("target"), typeof(GameObject), scope);
                    evt.persistentCalls.Add(pc);
                }
                return evt;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(v, type, scope);
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
            if (type == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
            if (type == typeof(Quaternion)) return Quaternion.Euler(F(v, 0), F(v, 1), F(v, 2));
            if (type == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() > 3 ? F(v, 3) : 1f);
            if (type == typeof(Rect)) return new Rect(F(v, 0), F(v, 1), F(v, 2), F(v, 3));
            if (type == typeof(AnimationCurve))
                return new AnimationCurve(v.EnumerateArray().Select(k => new Keyframe(F(k, 0), F(k, 1))).ToArray());
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(v.ValueKind == JsonValueKind.True ? true : v.ValueKind == JsonValueKind.False ? (object)false : v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                Type el = type.GetElementType();
                var items = v.EnumerateArray().Select(x => Convert(x, el, scope)).ToArray();
                Array arr = Array.CreateInstance(el, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], scope));
                return list;
            }
            object obj = current ?? Activator.CreateInstance(type, true);
            Fill(obj, v, scope);
            return obj;
        }

        static object Reference(JsonElement v, Type type, Scope scope)
        {
            GameObject go;
            if (v.ValueKind == JsonValueKind.Object)
            {
                if (!v.TryGetProperty("prefab", out JsonElement prefab))
                {
                    // An asset given with its values, e.g. {"type": "Texture2D", "width": 2, ...}.
                    var asset = (Object)Activator.CreateInstance(v.TryGetProperty("type", out JsonElement at) ? FindType(at.GetString()) : type, true);
                    Fill(asset, v, scope);
                    return asset;
                }
                go = prefab.ValueKind == JsonValueKind.String ? Resources.LoadPrefab(prefab.GetString()) : BuildPrefab(prefab);
            }
            else
            {
                string s = v.GetString();
                if (!s.StartsWith("@"))
                {
                    if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)) go = Resources.LoadPrefab(s);
                    else
                    {
                        var asset = (Object)Activator.CreateInstance(type, true);
                        asset.name = s;
                        return asset;
                    }
                }
                else go = Resolve(s.Substring(1), scope);
            }
            if (go == null) throw new ArgumentException("No object " + v.GetRawText());
            if (type.IsInstanceOfType(go)) return go;
            return go.GetComponent(type) ?? throw new ArgumentException("No " + type.Name + " on " + v.GetRawText());
        }

        static GameObject Resolve(string path, Scope scope)
        {
            if (scope.root != null)
                return path.Length == 0 ? scope.root : scope.root.transform.Find(path)?.gameObject;
            string[] parts = path.Split(new[] { '/' }, 2);
            GameObject root = scope.roots.FirstOrDefault(g => g.name == parts[0]);
            if (root == null || parts.Length == 1) return root;
            return root.transform.Find(parts[1])?.gameObject;
        }
    }

    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            // An original that is neither a GameObject nor a Component fails here at the cast to
            // Component, whereas Unity's Object.Instantiate also copies other objects such as a
            // ScriptableObject or a Material.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source.transform, null, map).gameObject;
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            Engine.Spawn(copy);
            return (Object)map[original];
        }

        static Transform CopyTree(Transform src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true, src is RectTransform);
            if (!src.gameObject.activeSelf) go.SetActive(false);
            go.tag = src.gameObject.tag;
            go.layer = src.gameObject.layer;
            Transform t = go.transform;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
            if (src is RectTransform rs && t is RectTransform rt)
            {
                rt.sizeDelta = rs.sizeDelta; rt.anchorMin = rs.anchorMin; rt.anchorMax = rs.anchorMax; rt.pivot = rs.pivot;
            }
            map[src.gameObject] = go;
            map[src] = t;
            foreach (Component c in src.gameObject.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.children) CopyTree(child, t, map);
            return t;
        }

        static bool EngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro");
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                if (t == typeof(Behaviour)) { ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag; break; }
                bool engine = EngineType(t);
                foreach (FieldInfo f in t.GetFields(All))
                {
                    if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable || EngineType(t);
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is Delegate) return null;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object x in list) copy.Add(Copy(x, map));
                return copy;
            }
            if (t.IsValueType && EngineType(t)) return value;
            if (!Serializable(t)) return null;
            object dst = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            CopyFields(value, dst, t, map);
            return dst;
        }
    }
}
