// Stand-in for what the Unity editor and serializer do for the game: Instantiate as a deep copy
// with references inside the copied tree re-pointed to the copy, and the plainest wiring of the
// serialized fields that the editor would have set (no scene files exist here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Fields
    {
        private static readonly HashSet<Type> EngineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject)
        };

        /// <summary>The instance fields a type declares below the engine's own base classes.</summary>
        internal static IEnumerable<FieldInfo> Of(Type type)
        {
            for (Type t = type; t != null && !EngineBases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) return (Object)new Copier(new Dictionary<object, object>(ReferenceEqualityComparer.Instance)).Copy(original, true);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(go, null, map, pairs);
            copy.name = go.name + "(Clone)";
            var copier = new Copier(map);
            foreach (var pair in pairs)
            {
                // Every instance field below the engine bases is copied, serialized or not, where
                // Unity's Instantiate carries over only serialized fields and leaves the others at
                // their defaults.
                foreach (FieldInfo f in Fields.Of(pair.Key.GetType()))
                    f.SetValue(pair.Value, copier.Copy(f.GetValue(pair.Key), false));
                if (pair.Key is Behaviour) SetEnabledSilently((Behaviour)pair.Value, ((Behaviour)pair.Key).enabled);
            }
            Engine.ActivationChanged(copy, new List<Behaviour>());
            return (Object)map[original];
        }

        private static readonly FieldInfo EnabledField = typeof(Behaviour).GetField("_enabled", BindingFlags.Instance | BindingFlags.NonPublic);
        private static void SetEnabledSilently(Behaviour b, bool value) { EnabledField.SetValue(b, value); }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            // A placeholder prefab is inactive only because it is an asset: a copy of it is active,
            // but a prefab that the copied tree refers to stays a prefab in the copy.
            copy.SetActiveSilently(source.activeSelf || (source.IsPrefab && parent == null));
            copy.IsPrefab = source.IsPrefab && parent != null;
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null) copy.transform.AttachSilently(parent);
            foreach (Component c in source.Components.Where(c => !(c is Transform) && !c.Destroyed))
            {
                var cc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                cc.Attach(copy);
                copy.Components.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.Children.ToList())
                CopyTree(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        /// <summary>Copies values: objects of the copied tree map to their copies, collections and plain
        /// serializable classes are copied, delegates are re-bound to copied targets.</summary>
        private class Copier
        {
            private readonly Dictionary<object, object> _map;
            public Copier(Dictionary<object, object> map) { _map = map; }

            public object Copy(object value, bool force)
            {
                if (value == null) return null;
                object mapped;
                if (_map.TryGetValue(value, out mapped)) return mapped;
                Type t = value.GetType();
                if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType || value is Type || value is MemberInfo) return value;
                if (value is Object && !force) return value;
                var del = value as Delegate;
                // Plain C# delegates are copied and re-bound to the copied targets here, where
                // Unity's serializer does not store such delegates, so Instantiate does not carry
                // them over from the original.
                if (del != null) return CopyDelegate(del);
                if (value is Array)
                {
                    var src = (Array)value;
                    var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                    _map[value] = arr;
                    for (int i = 0; i < src.Length; i++) arr.SetValue(Copy(src.GetValue(i), false), i);
                    return arr;
                }
                if (t.IsGenericType && (value is IList || value is IDictionary))
                {
                    object coll = Activator.CreateInstance(t);
                    _map[value] = coll;
                    if (value is IList) foreach (object o in (IList)value) ((IList)coll).Add(Copy(o, false));
                    else foreach (DictionaryEntry e in (IDictionary)value) ((IDictionary)coll)[Copy(e.Key, false)] = Copy(e.Value, false);
                    return coll;
                }
                if (!force && (!t.IsSerializable || (t.Namespace ?? "").StartsWith("System"))) return value;
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                _map[value] = copy;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Copy(f.GetValue(value), false));
                if (copy is Object) ((Object)copy).DestroyPending = false;
                return copy;
            }

            private Delegate CopyDelegate(Delegate del)
            {
                Delegate result = null;
                foreach (Delegate d in del.GetInvocationList())
                {
                    object target;
                    Delegate one = d.Target != null && _map.TryGetValue(d.Target, out target)
                        ? Delegate.CreateDelegate(d.GetType(), target, d.Method)
                        : d;
                    result = Delegate.Combine(result, one);
                }
                return result;
            }
        }
    }

    internal static class Wiring
    {
        /// <summary>How many children a serialized list or array of components gets.</summary>
        public const int ListSize = 5;
        private const int MaxDepth = 4;
        private static readonly List<Type> InProgress = new List<Type>();

        /// <summary>Gives each null serialized component, GameObject or component-list field a new
        /// child object named after the field, as the editor's wiring would have done.</summary>
        internal static void Wire(Component c)
        {
            if (InProgress.Count >= MaxDepth) return;
            InProgress.Add(c.GetType());
            try
            {
                foreach (FieldInfo f in Fields.Of(c.GetType()).Where(Fields.IsSerialized).ToList())
                {
                    if (f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(c, Child(c, f.Name, null, true));
                    }
                    else if (Wirable(Concrete(ft)))
                    {
                        f.SetValue(c, Child(c, f.Name, Concrete(ft), false));
                    }
                    else if (ft.IsArray && Wirable(Concrete(ft.GetElementType())))
                    {
                        Array arr = Array.CreateInstance(ft.GetElementType(), ListSize);
                        for (int i = 0; i < ListSize; i++) arr.SetValue(Child(c, f.Name + i, Concrete(ft.GetElementType()), false), i);
                        f.SetValue(c, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Wirable(Concrete(ft.GetGenericArguments()[0])))
                    {
                        var list = (IList)Activator.CreateInstance(ft);
                        for (int i = 0; i < ListSize; i++) list.Add(Child(c, f.Name + i, Concrete(ft.GetGenericArguments()[0]), false));
                        f.SetValue(c, list);
                    }
                    else
                    {
                        f.SetValue(c, Plain(ft, 0));
                    }
                }
            }
            finally
            {
                InProgress.RemoveAt(InProgress.Count - 1);
            }
        }

        /// <summary>
        /// What the serializer gives a null field of a plain type: an empty string, an empty list
        /// or array, or a new instance of a [Serializable] class with its own fields filled the
        /// same way. Other types (and references to other engine objects) stay null.
        /// </summary>
        private static object Plain(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (depth > MaxDepth || t.IsAbstract || t.IsInterface || t.IsValueType || typeof(Object).IsAssignableFrom(t)
                || !t.IsSerializable || (t.Namespace ?? "").StartsWith("System") || t.GetConstructor(Type.EmptyTypes) == null)
                return null;
            object o = Activator.CreateInstance(t);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(Fields.IsSerialized))
                if (f.GetValue(o) == null) f.SetValue(o, Plain(f.FieldType, depth + 1));
            return o;
        }

        private static readonly Dictionary<Type, Type> ConcreteTypes = new Dictionary<Type, Type>();

        /// <summary>For an abstract component type, its one concrete subclass, as the editor would have
        /// had to use; other types as they are.</summary>
        private static Type Concrete(Type t)
        {
            if (!t.IsAbstract || !typeof(Component).IsAssignableFrom(t)) return t;
            Type found;
            if (!ConcreteTypes.TryGetValue(t, out found))
            {
                List<Type> subclasses = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .Where(x => t.IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters).ToList();
                ConcreteTypes[t] = found = subclasses.Count == 1 ? subclasses[0] : t;
            }
            return found;
        }

        private static bool Wirable(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
                && !InProgress.Any(w => t.IsAssignableFrom(w) || w.IsAssignableFrom(t));
        }

        private static object Child(Component owner, string name, Type type, bool prefab)
        {
            var go = new GameObject(name);
            if (prefab) go.MakePlaceholderPrefab();
            go.transform.AttachSilently(owner.transform);
            if (type == null) return go;
            return type == typeof(Transform) ? go.transform : go.AddComponent(type);
        }
    }
}
