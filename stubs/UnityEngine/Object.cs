// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour and the serialization attributes. Lifecycle messages are called by
// reflection as the engine does; the frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Mimics the engine's object model: destroyed objects compare equal to null, each GameObject
    /// registers in Engine.Objects with its Transform as first component, and activation,
    /// destruction, coroutines and name-based messages are passed to Engine, Cloner, Wiring and the
    /// reflection-driven Messages cache.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type Type;
        public RequireComponent(Type type) { Type = type; }
    }

    public class Object
    {
        private string _name = "";
        internal bool Destroyed;
        internal bool DestroyPending;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.Destroyed; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float delay)
        {
            if (IsNull(obj)) return;
            if (delay > 0) Engine.After(delay, () => Destroy(obj));
            else if (!obj.DestroyPending) { obj.DestroyPending = true; Engine.PendingDestroy.Add(obj); }
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, unlike Unity, which refuses to destroy an asset
        /// unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        /// <summary>
        /// Here an object anywhere in a hierarchy marks its root to be kept, whereas Unity only
        /// honours this for root GameObjects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.KeepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Clone(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = copy is GameObject ? (copy as GameObject).transform : (copy as Component)?.transform;
            if (t != null) t.SetParent(parent, false);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.Objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.Components.Where(c => type.IsInstanceOfType(c)).Cast<Object>())
                .ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool KeepOnLoad;
        /// <summary>A blank prefab: kept out of the scene; its copies are active.</summary>
        internal bool IsPrefab;
        private bool _activeSelf = true;
        private readonly Transform _transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _transform = new Transform();
            _transform.Attach(this);
            Components.Add(_transform);
            Engine.Objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (value) IsPrefab = false;
            if (_activeSelf == value) return;
            List<Behaviour> before = ActiveBehaviours();
            _activeSelf = value;
            Engine.ActivationChanged(this, before);
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }
        internal void MakePlaceholderPrefab() { _activeSelf = false; IsPrefab = true; }

        internal List<Behaviour> ActiveBehaviours()
        {
            var list = new List<Behaviour>();
            if (activeInHierarchy) CollectBehaviours(this, list);
            return list;
        }
        private static void CollectBehaviours(GameObject go, List<Behaviour> list)
        {
            if (!go._activeSelf) return;
            list.AddRange(go.Components.OfType<Behaviour>());
            foreach (Transform child in go._transform.Children.ToList()) CollectBehaviours(child.gameObject, list);
        }

        /// <summary>
        /// A tag that is not defined just gives false in this stub, unlike Unity, which reports an
        /// error for an undefined tag.
        /// </summary>
        public bool CompareTag(string value) { return tag == value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.Type) == null) AddComponent(req.Type);
            if (type == typeof(Transform)) return _transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Components.Add(c);
            Wiring.Wire(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.Destroyed); }
        public Component GetComponent(string type) { return Components.FirstOrDefault(c => c.GetType().Name == type && !c.Destroyed); }
        public T[] GetComponents<T>() { return Components.Where(c => c is T && !c.Destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return (Component)_transform.Walk(false).SelectMany(g => g.Components).FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _transform.Walk(includeInactive).SelectMany(g => g.Components).Where(c => c is T && !c.Destroyed).Cast<T>().ToArray();
        }
        /// <summary>
        /// Every GameObject up the parent chain is searched whether active or not, unlike Unity,
        /// whose default form of this call returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in Components.ToList()) received |= Messages.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// options is ignored and every object is sent the message with DontRequireReceiver, so
        /// nothing is logged when nobody receives it, unlike Unity, which reports a missing
        /// receiver under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (GameObject g in _transform.Walk(false).ToList()) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
            {
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 1; i >= 0 && match; i--, t = t?.parent)
                    match = t != null && t.name == path[i];
                if (match && (!name.StartsWith("/") || t == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        private GameObject _gameObject;
        internal void Attach(GameObject go) { _gameObject = go; }

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
        public bool CompareTag(string value) { return _gameObject.tag == value; }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            _gameObject.SendMessage(methodName, value, options);
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            _gameObject.BroadcastMessage(methodName, value, options);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return Children.Count; } }
        public Transform GetChild(int index) { return Children[index]; }
        public IEnumerator GetEnumerator() { return Children.ToList().GetEnumerator(); }
        public int GetSiblingIndex() { return _parent == null ? 0 : _parent.Children.IndexOf(this); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            List<Behaviour> before = gameObject.ActiveBehaviours();
            if (_parent != null) _parent.Children.Remove(this);
            _parent = newParent;
            if (newParent != null) newParent.Children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            Engine.ActivationChanged(gameObject, before);
        }
        internal void AttachSilently(Transform newParent) { _parent = newParent; newParent.Children.Add(this); }
        internal void DetachFromParent() { if (_parent != null) _parent.Children.Remove(this); _parent = null; }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        /// <summary>
        /// Scales are multiplied component by component and parent rotations are ignored, unlike
        /// Unity, where a rotated parent with non-uniform scale skews the result; TransformPoint
        /// and InverseTransformPoint inherit this.
        /// </summary>
        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Setting up keeps the current forward as the look direction, unlike Unity, which sets
        /// rotation to the shortest turn from Vector3.up to the given vector.
        /// </summary>
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.LookRotation(rotation * Vector3.forward, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
        public void Translate(Vector3 v) { Translate(v, Space.Self); }
        public void Translate(Vector3 v, Space space) { position += space == Space.World ? v : rotation * v; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.Children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
        public bool IsChildOf(Transform other) { for (Transform t = this; t != null; t = t._parent) if (t == other) return true; return false; }

        /// <summary>This object and its descendants, depth first; inactive branches only when asked.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) yield break;
            yield return gameObject;
            foreach (Transform child in Children.ToList())
                foreach (GameObject g in child.Walk(includeInactive)) yield return g;
        }
    }

    public enum Space { World, Self }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                bool wasActive = isActiveAndEnabled;
                _enabled = value;
                Engine.EnabledChanged(this, wasActive);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;
        public bool useGUILayout = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            // When no method of this name and argument count exists, m is null and Invoke throws,
            // unlike Unity, which logs that the coroutine could not be started.
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Routine == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.MethodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>Calls engine messages (Awake, Update, OnClick, ...) by name, as the engine does.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (Cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
            Cache[key] = found;
            return found;
        }

        /// <summary>Calls the message on one component; false when it has no such method.</summary>
        internal static bool Send(Component c, string name, object value)
        {
            if (c.Destroyed) return false;
            // With no value the parameterless form is taken first; with a value, the form whose
            // parameter takes it.
            MethodInfo m0 = Find(c.GetType(), name, 0), m1 = Find(c.GetType(), name, 1);
            bool takesValue = m1 != null && (value == null ? m0 == null : m1.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            MethodInfo m = takesValue ? m1 : m0;
            object[] args = takesValue ? new[] { value } : null;
            if (m == null) return false;
            object result = Engine.Guard(() => m.Invoke(c, args));
            if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
            return true;
        }
    }
}
