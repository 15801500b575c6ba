// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject, with Unity's lifecycle (Awake on first activation, OnEnable,
// OnDisable, OnDestroy), Instantiate as a deep copy of a GameObject tree, Destroy with delay and
// the "destroyed object equals null" rule. The frame loop itself is in Loop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        int id = nextId++;
        internal bool destroyed;
        public string name { get; set; } = "";
        public int GetInstanceID() => id;
        /// <summary>
        /// The type name is printed here without its namespace, while Unity prints the full name,
        /// as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && IsNull(this);
        public override int GetHashCode() => id;

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Loop.ScheduleDestroy(obj, Time.time + t);
        }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

        static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            // An original that is neither a GameObject nor a Component, such as a
            // ScriptableObject, fails here with an InvalidCastException, unlike Unity, whose
            // Instantiate copies it.
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            using (Loop.Building())
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component from)
                        CopyFields(from, pair.Value, map);
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            if (source.transform is RectTransform) go.AddComponentOfType(typeof(RectTransform));
            map[source.transform] = go.transform;
            foreach (var c in source.components)
                if (!(c is Transform))
                    map[c] = go.AddComponentOfType(c.GetType());
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // Copies every field a component's type declares below Component, pointing references into
        // the copied tree at their copies.
        static void CopyFields(Component from, Object to, Dictionary<Object, Object> map)
        {
            // Private and non-serialized fields are copied too unless marked NoClone, unlike
            // Unity, whose copy takes only serialized fields and leaves the rest at their initial
            // values.
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NoCloneAttribute), false)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (value is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as an int array, a list of numbers or a serializable class
            // instance, is shared by original and copy here, while Unity's copy gets its own
            // serialized arrays, lists and class instances.
            return value;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Loop.AllObjects())
                if (go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go)) found.Add(go);
                    foreach (var c in go.components)
                        if (type.IsInstanceOfType(c)) found.Add(c);
                }
            return found.ToArray();
        }
    }

    // Marks the stand-in's own bookkeeping fields, which Instantiate must not copy.
    [AttributeUsage(AttributeTargets.Field)]
    internal class NoCloneAttribute : Attribute { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool isAsset;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Loop.Register(this);
            AddComponentOfType(typeof(Transform));
            foreach (var t in components) AddComponentOfType(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Loop.RefreshActivation(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponentOfType(typeof(T));
        public Component AddComponent(Type type) => AddComponentOfType(type);
        internal Component AddComponentOfType(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            if (c is Transform t && components.Count > 0)
            {
                // A RectTransform takes the place of the plain Transform, keeping the tree.
                Transform old = transform;
                t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
                Transform p = old.parent;
                foreach (Transform child in old) child.SetParent(t, false);
                old.SetParent(null, false);
                components[0] = t;
                t.SetParent(p, false);
                return t;
            }
            components.Add(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { rc.m_Type0, rc.m_Type1 })
                    if (need != null && GetComponent(need) == null) AddComponentOfType(need);
            c.OnAdded();
            Loop.RefreshActivation(this);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.ToArray();
        }
        // Below the object asked, inactive children are passed over unless includeInactive.
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list, bool first = false)
        {
            if (!includeInactive && !first && !go.activeSelf) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too, unlike Unity's GetComponentInParent, which by
            // default passes over components on inactive objects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed)
                    received |= Loop.CallMethod(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Finds an active object by name; with a path "A/B/C", an active A and then B/C below it,
        // active or not, as Transform.Find does.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in Loop.AllObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[0] || (name.StartsWith("/") && go.transform.parent != null)) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => Loop.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Loop.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Every primitive gets a MeshRenderer and a BoxCollider and no MeshFilter here, while
            // Unity adds a MeshFilter with the shape's mesh and a matching collider, such as a
            // SphereCollider for a sphere or a CapsuleCollider for a capsule.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.Cast<Transform>().ToArray()) child.gameObject.DestroyNow();
            bool wasInHierarchy = activeInHierarchy;
            foreach (var c in components.ToArray())
            {
                if (wasInHierarchy) c.Deactivate();
                c.DestroyComponent();
            }
            transform.SetParent(null, false);
            destroyed = true;
            Loop.Unregister(this);
        }
    }

    public class Component : Object
    {
        [NoClone] internal GameObject gameObjectRef;
        [NoClone] internal bool awoken;
        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => gameObject.name; set { if (gameObjectRef != null) gameObjectRef.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);

        internal virtual void OnAdded() { }
        internal virtual bool IsEnabled => true;
        // Called when the component becomes active and enabled in the hierarchy.
        internal virtual void Activate()
        {
            if (!awoken) { awoken = true; OnAwake(); }
        }
        internal virtual void Deactivate() { }
        internal virtual void OnAwake() { }
        internal virtual void DestroyComponent() { destroyed = true; }
        internal override void DestroyNow()
        {
            if (destroyed || this is Transform) return;
            if (gameObject.activeInHierarchy) Deactivate();
            DestroyComponent();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        [NoClone] bool enabledValue = true;
        [NoClone] internal bool enabledCalled;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject.activeInHierarchy && !gameObject.isAsset) Loop.RefreshActivation(gameObject);
            }
        }
        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;
        internal override bool IsEnabled => enabledValue;
    }

    public class MonoBehaviour : Behaviour
    {
        [NoClone] internal bool started;
        [NoClone] internal readonly List<Loop.Routine> routines = new List<Loop.Routine>();
        [NoClone] internal readonly List<Loop.Invocation> invocations = new List<Loop.Invocation>();

        internal override void OnAwake() => Loop.CallMethod(this, "Awake", null, false);
        internal override void Activate()
        {
            base.Activate();
            if (!enabledCalled && IsEnabled && !destroyed)
            {
                enabledCalled = true;
                Loop.CallMethod(this, "OnEnable", null, false);
            }
        }
        internal override void Deactivate()
        {
            if (enabledCalled)
            {
                enabledCalled = false;
                if (!gameObject.activeInHierarchy) routines.Clear();
                Loop.CallMethod(this, "OnDisable", null, false);
            }
        }
        internal override void DestroyComponent()
        {
            if (awoken) Loop.CallMethod(this, "OnDestroy", null, false);
            destroyed = true;
            invocations.Clear();
            routines.Clear();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even on an inactive object here, unlike Unity, which logs an
            // error and does not start it.
            var r = new Loop.Routine(routine);
            routines.Add(r);
            Loop.Advance(r);
            return r.handle;
        }
        public void StopAllCoroutines() => routines.Clear();

        public void Invoke(string methodName, float time) => invocations.Add(new Loop.Invocation { method = methodName, at = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invocations.Add(new Loop.Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => invocations.Clear();
        public void CancelInvoke(string methodName) => invocations.RemoveAll(i => i.method == methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Loop.CallMethod(so, "Awake", null, false);
            Loop.CallMethod(so, "OnEnable", null, false);
            return so;
        }
    }

    public class Coroutine : YieldInstruction { }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Inspector attributes: they only describe fields to the editor.
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    /// <summary>
    /// The header text is dropped here, unlike Unity, which keeps it in the attribute's header
    /// field; SpaceAttribute likewise drops its height.
    /// </summary>
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type type) { m_Type0 = type; }
        public RequireComponent(Type type, Type type1) { m_Type0 = type; m_Type1 = type1; }
    }
}
