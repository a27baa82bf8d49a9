// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours and the player's
// frame loop, in plain C#, with only the members that src/, stubs/ and host/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the whole hierarchy; references into it point to the copy's matching objects.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = PlayerLoop.Clone(original, null, map);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            PlayerLoop.CopyFields(map);
            PlayerLoop.Activate(copy);
            return copy;
        }

        /// <summary>
        /// Takes the object and its children out of the scene at once, where Unity waits for the
        /// frame's end.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // No OnDisable or OnDestroy is sent in this stub, while Unity sends both to a
            // destroyed object's scripts.
            obj.activeSelf = false;
            obj.transform.SetParent(null);
            PlayerLoop.MakePrefab(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            PlayerLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            // Turning an object off sends no OnDisable in this stub, unlike Unity. Turning it on
            // sends Awake and OnEnable through Activate only after Load.
            activeSelf = value;
            if (value)
                PlayerLoop.Activate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = Attach(new T());
            // Before Load, AddComponent wakes nothing in this stub, while Unity runs Awake and
            // OnEnable at once for an active object; this is why fields set after AddComponent are
            // in place when Awake runs.
            if (c is MonoBehaviour b && PlayerLoop.loaded && activeInHierarchy)
                PlayerLoop.Wake(b);
            return c;
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Repeat { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.invokes.RemoveAll(r => r.owner == this && r.method == methodName);
        }
    }

    public class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Position, rotation about z and scale, each relative to the parent.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Transform GetChild(int index) => children[index];
        float angle => localRotation.angle + (parent == null ? 0 : parent.angle);
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Turn(Vector3.Scale(parent.lossyScale, localPosition), parent.angle);
            set => localPosition = parent == null ? value : Unscale(Turn(value - parent.position, -parent.angle), parent.lossyScale);
        }

        /// <summary>
        /// Keeps the world position, rotation and scale, as Unity's SetParent does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            float worldAngle = angle;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            localRotation = Quaternion.Euler(0, 0, worldAngle - (newParent == null ? 0 : newParent.angle));
            localScale = newParent == null ? worldScale : Unscale(worldScale, newParent.lossyScale);
            position = worldPosition;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // Only zAngle is used in this stub; Unity also turns about x and y.
            localRotation = Quaternion.Euler(0, 0, localRotation.angle + zAngle);
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
            return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
        }

        static Vector3 Unscale(Vector3 v, Vector3 s) => new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
    }

    /// <summary>
    /// The player's loop: wakes the scene, runs frames of 1/60 s and the coroutines and invokes.
    /// </summary>
    public static class PlayerLoop
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loaded;
        internal static int frameCount;
        static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Repeat> invokes = new List<Repeat>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float due;
            public int frame;
        }

        internal class Repeat
        {
            public MonoBehaviour owner;
            public string method;
            public float due, rate;
        }

        /// <summary>
        /// Empties the scene, for a new one to be built.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            loaded = false;
            frameCount = 0;
        }

        /// <summary>
        /// Keeps a hierarchy out of the running scene, as a prefab asset.
        /// </summary>
        public static void MakePrefab(GameObject root)
        {
            objects.Remove(root);
            foreach (Transform child in root.transform.children)
                MakePrefab(child.gameObject);
        }

        /// <summary>
        /// Loads the scene once its fields are set: Awake and OnEnable for the active objects.
        /// </summary>
        public static void Load()
        {
            loaded = true;
            foreach (GameObject o in objects.ToArray())
                if (o.transform.parent == null)
                    Activate(o);
        }

        public static void Frame()
        {
            frameCount++;
            List<GameObject> live = objects.FindAll(o => o.activeInHierarchy);
            var scripts = new List<MonoBehaviour>();
            foreach (GameObject o in live)
                foreach (Component c in o.components)
                    if (c is MonoBehaviour b)
                        scripts.Add(b);
            foreach (MonoBehaviour b in scripts)
                if (Running(b) && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            Physics2D.Step(live);
            foreach (MonoBehaviour b in scripts)
                if (Running(b))
                    Send(b, "Update");
            foreach (Routine r in routines.ToArray())
                if (!r.owner.gameObject.activeInHierarchy || (r.frame < frameCount && Time.time >= r.due && !Step(r)))
                    routines.Remove(r);
            foreach (Repeat r in invokes.ToArray())
                if (invokes.Contains(r) && Time.time >= r.due)
                {
                    r.due += r.rate;
                    Send(r.owner, r.method);
                }
            foreach (MonoBehaviour b in scripts)
                if (Running(b))
                    Send(b, "LateUpdate");
        }

        static bool Running(MonoBehaviour b) => b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            // The first step runs even when the owner is inactive; Unity refuses to start a
            // coroutine on an inactive object and logs an error.
            if (Step(r))
                routines.Add(r);
            return new Coroutine();
        }

        /// <summary>
        /// Runs a coroutine to its next yield; false once it has ended.
        /// </summary>
        static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            r.frame = frameCount;
            // Any yielded value other than WaitForSeconds, a nested IEnumerator included, only
            // waits for the next frame in this stub; Unity runs a yielded IEnumerator to its end
            // before resuming.
            r.due = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }

        internal static void Activate(GameObject o)
        {
            if (!loaded || !o.activeInHierarchy)
                return;
            foreach (Component c in o.components.ToArray())
                if (c is MonoBehaviour b)
                    Wake(b);
            foreach (Transform child in o.transform.children.ToArray())
                Activate(child.gameObject);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled)
                Send(b, "OnEnable");
        }

        /// <summary>
        /// Calls a message by name, private ones too; an exception is logged, as Unity does.
        /// </summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                // A message method that returns IEnumerator, as Unity allows for Start, is only
                // called here, so its coroutine body never runs, unlike Unity.
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform))
                    map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Copies the public and [SerializeField] fields that Unity serialises; the others keep
        /// their initial values.
        /// </summary>
        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    foreach (FieldInfo f in Serialized(c.GetType()))
                        f.SetValue(pair.Value, Remap(f.GetValue(c), f.FieldType, map));
        }

        static List<FieldInfo> Serialized(Type type)
        {
            if (!serialized.TryGetValue(type, out List<FieldInfo> fields))
            {
                serialized[type] = fields = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Copied(f.FieldType))
                            fields.Add(f);
            }
            return fields;
        }

        static bool Copied(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && Copied(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copied(t.GetGenericArguments()[0]));

        static object Remap(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is IList list && !type.IsValueType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList copy = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                {
                    object item = Remap(list[i], element, map);
                    if (type.IsArray)
                        copy[i] = item;
                    else
                        copy.Add(item);
                }
                return copy;
            }
            return value;
        }
    }
}
