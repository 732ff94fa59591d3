// Stand-in for Unity's engine: builds prefab and ScriptableObject assets from the JSON files that replace Unity's asset files.
// Prefab: { "name", "active", "type", "components": [ { "type", field: value... } ], "children": [ ... ], field: value... }
// where "type" and loose fields belong to the component the object carries (for a field of that type, or named by "type").
// References: a nested object (a child GameObject), "#Child/Path" (an object of this prefab), "prefab:Some/Path" (another asset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal class PrefabBuilder
    {
        const int PlaceholderDepth = 2;
        static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        static readonly string[] objectKeys = { "name", "active", "type", "components", "children" };
        static readonly string[] typeKey = { "type" };

        class Reference
        {
            public string path;
            public Type type;
            public Action<object> assign;
        }

        readonly List<Reference> references = new List<Reference>();
        readonly HashSet<(object, FieldInfo)> nulls = new HashSet<(object, FieldInfo)>();

        internal static GameObject BuildPrefab(string json, string name)
        {
            using (JsonDocument document = JsonDocument.Parse(json, options))
            {
                PrefabBuilder builder = new PrefabBuilder();
                GameObject root = builder.BuildObject(document.RootElement, null, null, name);
                builder.ResolveReferences(root);
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                    builder.AddPlaceholders(c, 0);
                return root;
            }
        }

        internal static ScriptableObject BuildScriptableObject(string json, Type type, string name)
        {
            using (JsonDocument document = JsonDocument.Parse(json, options))
            {
                PrefabBuilder builder = new PrefabBuilder();
                ScriptableObject asset = (ScriptableObject)builder.Convert(document.RootElement, type, null, name, null);
                builder.ResolveReferences(null);
                return asset;
            }
        }

        GameObject BuildObject(JsonElement e, Transform parent, Type carried, string defaultName)
        {
            JsonElement value;
            GameObject go = new GameObject(e.TryGetProperty("name", out value) ? value.GetString() : defaultName, true);
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.children.Add(go.transform);
            }
            if (e.TryGetProperty("active", out value))
                go.m_ActiveSelf = value.GetBoolean();
            carried = TypeOf(e, carried);
            if (carried != null && carried != typeof(GameObject))
                Fill(go.AddComponent(carried), e, go.transform, objectKeys);
            if (e.TryGetProperty("components", out value))
            {
                foreach (JsonElement ce in value.EnumerateArray())
                {
                    Type type = TypeOf(ce, null);
                    // Unity lets an object carry two components of one type, but here an entry
                    // whose exact type the object already has (its Transform, or the carried
                    // component) fills that one instead, so two entries of one type end in a
                    // single component.
                    Component c = go.GetComponent(type);
                    Fill(c != null && c.GetType() == type ? c : go.AddComponent(type), ce, go.transform, typeKey);
                }
            }
            if (e.TryGetProperty("children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray())
                    BuildObject(child, go.transform, null, "GameObject");
            }
            return go;
        }

        static Type TypeOf(JsonElement e, Type declared)
        {
            JsonElement name;
            if (!e.TryGetProperty("type", out name))
                return declared;
            Type type = TypeNames.Find(name.GetString());
            // Unity keeps a component whose script class is gone as a missing script and goes on
            // loading; here an unknown type name stops the whole build.
            if (type == null)
                throw new ArgumentException("Prefab: unknown type " + name.GetString());
            return type;
        }

        void Fill(object target, JsonElement e, Transform owner, string[] skip)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (Array.IndexOf(skip, p.Name) < 0)
                    SetMember(target, p.Name, p.Value, owner);
            }
        }

        // A field by name (any visibility, the most derived first), else a settable property (Text.text, RectTransform.sizeDelta...).
        void SetMember(object target, string name, JsonElement value, Transform owner)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Unity's serializer fills only public or [SerializeField] fields and never calls a
            // property setter, while this sets a field of any visibility, then a writable
            // property, found by name.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, flags);
                if (field != null)
                {
                    if (value.ValueKind == JsonValueKind.Null)
                        nulls.Add((target, field));
                    field.SetValue(target, Convert(value, field.FieldType, owner, name, v => field.SetValue(target, v)));
                    return;
                }
            }
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, flags);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(value, property.PropertyType, owner, name, v => property.SetValue(target, v)));
                    return;
                }
            }
            // Unity drops saved data for a field the class no longer has without a message; here
            // each one is logged.
            Debug.LogWarning("Prefab: " + target.GetType().Name + " has no field " + name + ".");
        }

        // The value of a JSON element for the type; "#Path" references are assigned later.
        object Convert(JsonElement v, Type type, Transform owner, string name, Action<object> assignLater)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
            if (type == typeof(bool))
                return v.GetBoolean();
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.String)
                return Refer(v.GetString(), type, assignLater);
            if (v.ValueKind == JsonValueKind.Number || v.ValueKind == JsonValueKind.String)
            {
                // A type that converts implicitly from a number or a string (ProtectedValue from int).
                foreach (MethodInfo op in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if (op.Name != "op_Implicit" || op.ReturnType != type) continue;
                    Type from = op.GetParameters()[0].ParameterType;
                    if ((from == typeof(string)) == (v.ValueKind == JsonValueKind.String))
                        return op.Invoke(null, new object[] { Convert(v, from, owner, name, assignLater) });
                }
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Type carried = type == typeof(GameObject) || type == typeof(Transform) ? null : type;
                return Pick(BuildObject(v, owner, carried, name), type);
            }
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = type.IsArray ? Array.CreateInstance(itemType, v.GetArrayLength()) : (IList)Activator.CreateInstance(type);
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                {
                    int index = i++;
                    object x = Convert(item, itemType, owner, name, later => list[index] = later);
                    if (type.IsArray)
                        list[index] = x;
                    else
                        list.Add(x);
                }
                return list;
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                // Vector2/3, Quaternion: [x, y, z, w]; Color: [r, g, b, a] (a defaults to 1).
                string[] names = type == typeof(Color) ? new string[] { "r", "g", "b", "a" } : new string[] { "x", "y", "z", "w" };
                object boxed = type == typeof(Color) ? new Color(0f, 0f, 0f, 1f) : Activator.CreateInstance(type);
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                    type.GetField(names[i++]).SetValue(boxed, (float)item.GetDouble());
                return boxed;
            }
            Type actual = TypeOf(v, type);
            object instance = typeof(ScriptableObject).IsAssignableFrom(actual) ? ScriptableObject.CreateInstance(actual) : Activator.CreateInstance(actual, true);
            Fill(instance, v, owner, typeKey);
            return instance;
        }

        object Refer(string text, Type type, Action<object> assignLater)
        {
            if (text.StartsWith("#"))
            {
                references.Add(new Reference { path = text.Substring(1), type = type, assign = assignLater });
                return null;
            }
            if (!text.StartsWith("prefab:"))
                throw new ArgumentException("Prefab: a " + type.Name + " can't be \"" + text + "\".");
            string path = text.Substring("prefab:".Length);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return Pick((GameObject)Resources.Load(path, typeof(GameObject)), type);
            return Resources.Load(path, type);
        }

        static object Pick(GameObject go, Type type)
        {
            return go == null || type == typeof(GameObject) ? go : (object)go.GetComponent(type);
        }

        void ResolveReferences(GameObject root)
        {
            foreach (Reference reference in references)
            {
                Transform t = root != null ? root.transform : null;
                foreach (string part in reference.path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    t = t != null ? t.children.Find(child => child.name == part) : null;
                // Unity keeps references by object identity and loads a lost target as null; here
                // a path with no match stops the build, and of two siblings sharing a name the
                // first is taken.
                if (t == null)
                    throw new ArgumentException("Prefab: no object at #" + reference.path + ".");
                reference.assign(Pick(t.m_GameObject, reference.type));
            }
        }

        // Serialized Component/GameObject fields the file leaves out get a blank child object named after the field;
        // one the file sets to null stays null (Unity's "None").
        void AddPlaceholders(Component c, int depth)
        {
            foreach (FieldInfo field in Serialization.Fields(c.GetType(), true))
            {
                Type type = field.FieldType;
                if (type.IsAbstract || (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) || field.GetValue(c) as Object != null
                    || nulls.Contains((c, field)))
                    continue;
                // Unity leaves an unassigned Component or GameObject field null, but here it gets
                // a blank child; that child's components get placeholders too, then it stops
                // (depth 0, then 1, and 1 + 1 is not below PlaceholderDepth 2).
                GameObject go = new GameObject(field.Name, true);
                go.transform.m_Parent = c.transform;
                c.transform.children.Add(go.transform);
                field.SetValue(c, type == typeof(GameObject) ? go : (object)go.AddComponent(type));
                if (depth + 1 < PlaceholderDepth)
                {
                    foreach (Component added in go.components.ToArray())
                        AddPlaceholders(added, depth + 1);
                }
            }
        }
    }
}
