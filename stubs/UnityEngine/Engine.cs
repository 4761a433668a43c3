// Stand-in for the Unity engine: the player loop that a host drives. Frames of 1/60 s, Start and
// Update messages, coroutines, 2D trigger messages, delayed destroys and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances by this fixed 1/60 s times the time scale; in Unity deltaTime
        /// follows the real time each frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        /// <summary>Set by Application.Quit; the host ends when it is true.</summary>
        public static bool Quit;
        /// <summary>Counts scene loads, so a host can tell that a frame loaded one.</summary>
        public static int Loads { get; private set; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static double time, realTime, levelStart;
        internal static int activeScene, pendingScene = -1;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static Dictionary<(int, int), (Collider2D a, Collider2D b)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public double at;
            public int frame;
        }

        /// <summary>The builder makes scene <paramref name="buildIndex"/>, as its scene file would.</summary>
        public static void Register(int buildIndex, Action builder) => builders[buildIndex] = builder;

        internal static bool HasScene(int buildIndex) => builders.ContainsKey(buildIndex);

        /// <summary>Keeps an object out of the scene, as a prefab.</summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            return go;
        }

        /// <summary>The Android back key (Escape) is down in the next frame only.</summary>
        public static void Press(KeyCode key) => keys.Add(key);

        /// <summary>Removes the scene's objects and builds scene <paramref name="buildIndex"/>.</summary>
        public static void Load(int buildIndex)
        {
            foreach (GameObject go in roots.ToArray()) Remove(go);
            routines.Clear();
            doomed.Clear();
            contacts.Clear();
            activeScene = buildIndex;
            levelStart = time;
            Loads++;
            builders[buildIndex]();
        }

        public static void Frame()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            realTime += FrameTime;
            // Of the per-frame messages only Start and Update are sent here; Unity also calls
            // FixedUpdate and LateUpdate.
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            if (Time.deltaTime > 0) Physics();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Alive(b)) Send(b, "Update");
            }
            Resume(false);
            Resume(true);
            foreach (var d in doomed.ToArray())
            {
                if (d.at > time) continue;
                doomed.Remove(d);
                if (d.obj is GameObject go) Remove(go);
                else if (d.obj is Component c) c.gameObject.components.Remove(c);
            }
            keys.Clear();
            if (pendingScene >= 0)
            {
                int next = pendingScene;
                pendingScene = -1;
                Load(next);
            }
        }

        /// <summary>The active scene objects, depth first.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (!go.activeSelf) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            SceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        static bool Alive(Behaviour b) =>
            b.enabled && b.gameObject.activeInHierarchy && b.gameObject.components.Contains(b);

        /// <summary>Calls a message by name, private or public; an exception is logged, as Unity's.</summary>
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[key] = method;
            }
            if (method != null) Guard(() => method.Invoke(b, args));
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }

        //*********** COROUTINES ***********

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Step(new Routine { owner = owner, body = body });
            return new Coroutine();
        }

        /// <summary>Runs to the next yield and files the routine under what it waits for.</summary>
        static void Step(Routine r)
        {
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more) return;
            r.wait = r.body.Current;
            r.frame = frame;
            r.at = r.wait is WaitForSeconds w ? time + w.seconds
                : r.wait is WaitForSecondsRealtime rt ? realTime + rt.seconds : 0;
            routines.Add(r);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                // Only destruction stops a coroutine here; in Unity deactivating the owner's
                // GameObject also stops it.
                bool due = r.owner.gameObject.destroyed || (endOfFrame
                    ? r.wait is WaitForEndOfFrame
                    : !(r.wait is WaitForEndOfFrame) && r.frame < frame
                        && (r.wait is WaitForSecondsRealtime ? realTime : time) >= r.at);
                if (!due) continue;
                routines.Remove(r);
                if (!r.owner.gameObject.destroyed) Step(r);
            }
        }

        //*********** PHYSICS ***********

        /// <summary>
        /// Moves every Rigidbody2D by its velocity, then sends OnTriggerEnter2D and OnTriggerExit2D
        /// for pairs of colliders, one a trigger and one on a body, that start or stop overlapping.
        /// </summary>
        static void Physics()
        {
            List<GameObject> active = SceneObjects().ToList();
            foreach (GameObject go in active)
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                // A body moves only by its velocity, with no gravity, drag or collision response,
                // whereas a Unity Rigidbody2D falls under gravity by default and is pushed back by
                // solid colliders.
                if (body != null) go.transform.position += body.velocity * Time.deltaTime;
            }
            List<Collider2D> colliders = active.SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Pairs with no trigger are skipped, so solid colliders never block each other
                    // or send OnCollisionEnter2D as in Unity.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    if (a.id > b.id) (a, b) = (b, a);
                    if (Overlap(a, b)) now[(a.id, b.id)] = (a, b);
                }
            }
            foreach (var pair in now)
            {
                // Only enter and exit are sent; Unity also sends OnTriggerStay2D each frame a pair
                // keeps overlapping.
                if (!contacts.ContainsKey(pair.Key)) Touch(pair.Value.Item1, pair.Value.Item2, "OnTriggerEnter2D");
            }
            foreach (var pair in contacts)
            {
                if (!now.ContainsKey(pair.Key)) Touch(pair.Value.a, pair.Value.b, "OnTriggerExit2D");
            }
            contacts = now;
        }

        static void Touch(Collider2D a, Collider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (self.gameObject.destroyed) continue;
                foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, message, other);
            }
        }

        /// <summary>
        /// Shapes are tested at the object's position with their set size, ignoring rotation, scale
        /// and offset, which Unity's colliders take into account.
        /// </summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D && b is CircleCollider2D) (a, b) = (b, a);
            Vector3 pa = a.transform.position, pb = b.transform.position;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                return (pa - pb).magnitude < ca.radius + cb.radius;
            }
            BoxCollider2D box = (BoxCollider2D)b;
            float hx = box.size.x / 2, hy = box.size.y / 2;
            if (a is CircleCollider2D circle)
            {
                float dx = pa.x - Math.Clamp(pa.x, pb.x - hx, pb.x + hx);
                float dy = pa.y - Math.Clamp(pa.y, pb.y - hy, pb.y + hy);
                return dx * dx + dy * dy < circle.radius * circle.radius;
            }
            BoxCollider2D other = (BoxCollider2D)a;
            return Math.Abs(pa.x - pb.x) < hx + other.size.x / 2 && Math.Abs(pa.y - pb.y) < hy + other.size.y / 2;
        }

        //*********** INSTANTIATE AND DESTROY ***********

        /// <summary>
        /// Copies the object, its children and components into the scene root; references into the
        /// original's hierarchy point to the copy's own parts.
        /// </summary>
        internal static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, map);
            copy.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                        else if (value is Events.UnityEvent e) f.SetValue(c, e.Copy());
                        else if (value is Material m) f.SetValue(c, new Material { color = m.color });
                    }
                }
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)c.Copy();
                cc.gameObject = copy;
                if (cc is MonoBehaviour mb) mb.started = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        internal static void Destroy(Object obj, float t) => doomed.Add((obj, time + t));

        static void Remove(GameObject go)
        {
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
            Doom(go);
        }

        static void Doom(GameObject go)
        {
            go.destroyed = true;
            foreach (Transform child in go.transform.children) Doom(child.gameObject);
        }
    }
}
