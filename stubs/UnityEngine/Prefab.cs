// Stand-in for Unity's prefab assets and Object.Instantiate: builds objects from `*.prefab.json` descriptions
// and clones hierarchies that were not built from one.
// A description is one object: optional "Name" and "Active" (default true), "Components" (type name -> its field and
// property values) and "Children" (child name -> a description). A GameObject or component value is the name of an
// object in the same prefab (a list of names for an array). A GameObject, Transform or component field left out gets
// the child named after the field, made blank if there is none; "Field": null keeps it null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Prefab
    {
        /// <summary>The description an object was built from: its node in a prefab file.</summary>
        internal sealed class Node
        {
            public string Path;
            public string Name;
            public JObject Json;
        }

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, GameObject> _Templates = new Dictionary<string, GameObject>();
        private static readonly Dictionary<Type, FieldInfo[]> _Fields = new Dictionary<Type, FieldInfo[]>();
        private static Dictionary<string, Type> _Types = new Dictionary<string, Type>();

        /// <summary>The not-live template for a resource path (cached), or null when there is no such file.</summary>
        internal static GameObject Template(string path)
        {
            if (!_Templates.TryGetValue(path, out GameObject template))
            {
                string file = System.IO.Path.Combine(Engine.ResourcesPath, path + ".prefab.json");
                if (!File.Exists(file))
                {
                    return null;
                }
                JObject json = JObject.Parse(File.ReadAllText(file));
                template = Build(new Node { Path = path, Name = (string)json["Name"] ?? System.IO.Path.GetFileName(path), Json = json });
                _Templates[path] = template;
            }
            return template;
        }

        internal static void Clear()
        {
            _Templates.Clear();
        }

        internal static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is Component component)
            {
                // GetComponent returns the first component of that type on the copy, so when the
                // object has several of one type this may not be the counterpart of the given one,
                // which Unity returns.
                return ((GameObject)Instantiate(component.gameObject)).GetComponent(component.GetType());
            }
            GameObject go = original as GameObject;
            if (go == null)
            {
                // Only GameObjects and components can be instantiated here; Unity also clones
                // other Object kinds such as ScriptableObject.
                throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            }
            GameObject root = go._Source != null ? Build(go._Source) : Clone(go);
            root.name = go.name + "(Clone)";
            root._ActiveSelf = go._ActiveSelf;
            // Local position and scale go to the parentless clone, so a copy of a child object
            // lands at the original's local rather than world position, unlike Unity, which keeps
            // the world position and rotation.
            root.transform.localPosition = go.transform.localPosition;
            root.transform.localScale = go.transform.localScale;
            Engine.GoLive(root);
            return root;
        }

        #region Building from a description

        /// <summary>Builds the whole (not live) tree, sets the described fields, then fills the blank ones.</summary>
        private static GameObject Build(Node node)
        {
            List<(Component, JObject)> described = new List<(Component, JObject)>();
            GameObject root = Create(node, described);
            foreach ((Component c, JObject fields) in described)
            {
                foreach (JProperty p in fields.Properties())
                {
                    SetMember(c, p.Name, p.Value, root, node.Path);
                }
            }
            foreach ((Component c, JObject fields) in described)
            {
                FillBlanks(c, fields);
            }
            return root;
        }

        private static GameObject Create(Node node, List<(Component, JObject)> described)
        {
            GameObject go = new GameObject(node.Name, false) { _Source = node, _ActiveSelf = (bool?)node.Json["Active"] ?? true };
            if (node.Json["Components"] is JObject components)
            {
                foreach (JProperty p in components.Properties())
                {
                    Type type = FindType(p.Name, node.Path);
                    Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    described.Add((c, p.Value as JObject ?? new JObject()));
                }
            }
            if (node.Json["Children"] is JObject children)
            {
                foreach (JProperty p in children.Properties())
                {
                    Create(new Node { Path = node.Path, Name = p.Name, Json = (JObject)p.Value }, described).transform.parent = go.transform;
                }
            }
            return go;
        }

        /// <summary>A component type by simple or full name, across the loaded assemblies (and Game, NGUI).</summary>
        private static Type FindType(string name, string path)
        {
            if (!_Types.TryGetValue(name, out Type type))
            {
                foreach (string assembly in new[] { "Game", "NGUI" })
                {
                    try
                    {
                        Assembly.Load(assembly);
                    }
                    catch (IOException)
                    {
                    }
                }
                Dictionary<string, Type> types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try
                    {
                        all = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        all = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (Type t in all.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract))
                    {
                        types.TryAdd(t.Name, t);
                        types[t.FullName] = t;
                    }
                }
                _Types = types;
                if (!types.TryGetValue(name, out type))
                {
                    throw new InvalidDataException("Prefab " + path + ": unknown component type " + name);
                }
            }
            return type;
        }

        private static void SetMember(Component c, string name, JToken value, GameObject root, string path)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null)
                {
                    f.SetValue(c, Convert(value, f.FieldType, root, path));
                    return;
                }
            }
            PropertyInfo p = c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p == null || p.SetMethod == null || !p.SetMethod.IsPublic)
            {
                throw new InvalidDataException("Prefab " + path + ": " + c.GetType().Name + " has no field or settable property " + name);
            }
            p.SetValue(c, Convert(value, p.PropertyType, root, path));
        }

        private static bool IsReference(Type type)
        {
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
        }

        /// <summary>JSON to the member's type; GameObject/Component values are names of objects in the same prefab.</summary>
        private static object Convert(JToken value, Type type, GameObject root, string path)
        {
            if (value.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (IsReference(type))
            {
                string name = (string)value;
                GameObject go = FindByName(root, name);
                Object found = go == null ? null : type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
                if (found == null)
                {
                    throw new InvalidDataException("Prefab " + path + ": no " + type.Name + " named " + name);
                }
                return found;
            }
            if (type.IsArray && IsReference(type.GetElementType()))
            {
                JToken[] items = value.ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(Convert(items[i], type.GetElementType(), root, path), i);
                }
                return array;
            }
            return value.ToObject(type);
        }

        private static GameObject FindByName(GameObject go, string name)
        {
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.transform._Children)
            {
                GameObject found = FindByName(child._GameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// What the prefab's layout held, without art: a GameObject, Transform or concrete component field that the
        /// description does not name (`"Field": null` keeps it null) gets the child named after the field (made blank if
        /// there is none) holding that component.
        /// </summary>
        private static void FillBlanks(Component c, JObject described)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type type = f.FieldType;
                if (!IsReference(type) || type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour)
                    || type == typeof(MonoBehaviour) || described.ContainsKey(f.Name) || f.GetValue(c) != null)
                {
                    continue;
                }
                Transform t = c.transform.Find(f.Name);
                GameObject child = t != null ? t.gameObject : new GameObject(f.Name, false);
                child.transform.parent = c.transform;
                f.SetValue(c, type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform
                    : (object)child.GetComponent(type) ?? child.AddComponent(type));
            }
        }

        #endregion

        #region Cloning

        /// <summary>Public and [SerializeField] instance fields, base classes included (what Unity serialises).</summary>
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (!_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Members).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                }
                _Fields[type] = fields = list.ToArray();
            }
            return fields;
        }

        /// <summary>A copy of the hierarchy with the serialised fields copied; references into the tree point into the copy.</summary>
        private static GameObject Clone(GameObject original)
        {
            Dictionary<object, Object> map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(original, map);
            foreach (KeyValuePair<object, Object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    foreach (FieldInfo f in SerializedFields(source.GetType()))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(source), map));
                    }
                }
            }
            return root;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, Object> map)
        {
            GameObject go = new GameObject(source.name, false) { _ActiveSelf = source._ActiveSelf };
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source._Components.Where(c => !(c is Transform)))
            {
                map[c] = go.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform._Children)
            {
                CloneTree(child._GameObject, map).transform.parent = go.transform;
            }
            return go;
        }

        private static object Remap(object value, Dictionary<object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            // Values other than Objects and Object arrays are returned as they are, so a list or
            // other reference-typed field is shared between original and clone, and fields Unity
            // does not serialise, such as dictionaries, are copied too; Unity's cloning
            // serialises, giving the copy its own list.
            return value;
        }

        #endregion
    }
}
