// Stand-in for the Unity engine (not the engine itself): objects, game objects, components and
// transforms with the lifetime rules the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool deadA = Dead(a), deadB = Dead(b);
            if (deadA || deadB) return deadA && deadB;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => PlayerLoop.QueueDestroy((GameObject)obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.root.keptOnLoad = true;
        }

        public static Object Instantiate(Object original) => Clone(original, null, null, false);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, false);
        /// <summary>
        /// The rotation argument is ignored here, so the clone keeps the original's rotation; Unity
        /// applies the given rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, position, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Clone(original, parent, position, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, true);

        static Object Clone(Object original, Transform parent, Vector3? position, bool keepLocal)
        {
            // Only a GameObject can be cloned in this stub: passing a component throws an invalid
            // cast, whereas Unity clones that component's whole object and returns the copy of the
            // component.
            var source = (GameObject)original;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParentRaw(parent);
                if (!keepLocal) copy.transform.localPosition = Vector3.zero;
            }
            if (position.HasValue) copy.transform.position = position.Value;
            foreach (var pair in map)
                if (pair.Value is Component component)
                    Remap(component, map);
            PlayerLoop.AwakeNew(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            source.transform.CopyTo(copy.transform);
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                Component clone = component.CloneComponent();
                clone.gameObject = copy;
                clone.ResetRuntimeState();
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParentRaw(copy.transform, false);
            return copy;
        }

        /// <summary>Points the clone's references into the cloned hierarchy, as Unity does.</summary>
        static void Remap(Component component, Dictionary<object, object> map)
        {
            for (Type type = component.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object o && map.TryGetValue(o, out object mapped))
                        field.SetValue(component, mapped);
                    else if (value is Array array)
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out object m))
                                copy.SetValue(m, i);
                        field.SetValue(component, copy);
                    }
                    else if (value is Events.UnityEventBase unityEvent)
                        field.SetValue(component, unityEvent.Copy());
                }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject go in PlayerLoop.Objects.ToList())
                if (go.activeInHierarchy && !go.destroyed)
                {
                    if (type.IsInstanceOfType(go)) yield return go;
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) yield return c;
                }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;
        internal bool isAsset;
        internal bool pendingDestroy;

        public string tag = "Untagged";
        public Transform transform => (Transform)components[0];

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            bool rect = componentTypes.Contains(typeof(RectTransform));
            var t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            isAsset = PlayerLoop.MakingAssets;
            if (!isAsset) PlayerLoop.Objects.Add(this);
            foreach (Type type in componentTypes)
                if (type != typeof(RectTransform) && type != typeof(Transform))
                    AddComponent(type);
        }

        public GameObject gameObject => this;
        internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !isAsset && !destroyed
            && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (!PlayerLoop.Building && activeInHierarchy) PlayerLoop.AwakeComponent(component);
            return component;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            var before = Subtree().Where(g => g.activeInHierarchy).ToList();
            activeSelfValue = value;
            if (value)
            {
                if (!PlayerLoop.Building) PlayerLoop.AwakeNew(this);
            }
            else
                foreach (GameObject g in before)
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour mb)
                        {
                            mb.StopAllCoroutines();
                            if (mb.awoken && mb.enabled) mb.SendMessageToSelf("OnDisable", null);
                        }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Subtree())
                    yield return g;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children)
                if (includeInactive || child.gameObject.activeInHierarchy)
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }
        /// <summary>
        /// Inactive objects are searched too in this stub; Unity's GetComponentInParent without
        /// arguments finds components on active objects only.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// A message that no script handles is silently ignored in this stub, whereas Unity's
        /// SendMessage by default logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour mb) mb.SendMessageToSelf(methodName, null);
        }

        /// <summary>Active objects only; a name with '/' is a path down the hierarchy.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in PlayerLoop.Objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[0]) continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined simply matches nothing here, unlike Unity, which throws for an
        /// undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => PlayerLoop.Objects.Where(g => g.tag == tag && g.activeInHierarchy && !g.destroyed).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal virtual Component CloneComponent() => (Component)MemberwiseClone();
        internal virtual void ResetRuntimeState() { }
    }

    public class Transform : Component
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentValue;
            // Only the world position is kept here; Unity's parent setter also keeps the world
            // rotation and scale.
            set => SetParentRaw(value);
        }

        /// <summary>Keeps the world position, like Unity's parent setter, unless told otherwise.</summary>
        internal void SetParentRaw(Transform newParent, bool keepWorld = true)
        {
            Vector3 world = position;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            if (keepWorld) position = world;
        }

        /// <summary>
        /// The world position here is just the parent's position plus the local one, leaving out
        /// the parents' rotation and scale, which Unity applies.
        /// </summary>
        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.position + localPosition;
            set => localPosition = parentValue == null ? value : value - parentValue.position;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        /// <summary>
        /// Always the world forward axis here, whatever the rotation, while Unity turns it with the
        /// transform.
        /// </summary>
        public Vector3 forward => Vector3.forward;

        /// <summary>A direct child by name, inactive ones too; '/' walks further down.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.gameObject.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        internal virtual void CopyTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localScale = localScale;
            other.localRotation = localRotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        internal override void CopyTo(Transform other)
        {
            base.CopyTo(other);
            ((RectTransform)other).sizeDelta = sizeDelta;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool atEndOfFrame;
        internal int yieldedFrame;
        internal bool stopped;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void ResetRuntimeState()
        {
            awoken = false;
            started = false;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message by name, with or without its argument; an exception is logged and play goes on.</summary>
        internal void SendMessageToSelf(string methodName, object argument)
        {
            MethodInfo method = FindMethod(GetType(), methodName);
            if (method == null) return;
            try
            {
                object result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
                if (result is IEnumerator routine) StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { PlayerLoop.LogException(e.InnerException); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            PlayerLoop.Coroutines.Add(coroutine);
            PlayerLoop.Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in PlayerLoop.Coroutines)
                if (c.owner == (object)this) c.stopped = true;
        }

        public void Invoke(string methodName, float time) => PlayerLoop.Invokes.Add(new PlayerLoop.Invocation
            { owner = this, method = methodName, time = Time.time + time, repeat = -1 });

        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.Invokes.Add(new PlayerLoop.Invocation
            { owner = this, method = methodName, time = Time.time + time, repeat = repeatRate });

        public void CancelInvoke()
        {
            foreach (PlayerLoop.Invocation i in PlayerLoop.Invokes)
                if (i.owner == (object)this) i.cancelled = true;
        }
    }
}
