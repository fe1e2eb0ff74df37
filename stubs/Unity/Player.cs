// Stand-in for the Unity engine: the player loop (lifecycle calls, Invoke, coroutines, Destroy,
// Instantiate) and Time. This is not the real engine, only a small plain-.NET version written from
// what the game scripts call. Player itself is stub-only: the console host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// This is always the fixed step in Player.deltaTime, 0.02 unless changed, however much
        /// real time passed; in Unity it is the measured length of the last frame. Time.time
        /// likewise counts game steps, so it can run far ahead of wall time.
        /// </summary>
        public static float deltaTime => Player.deltaTime;
        public static float time => (float)Player.clock;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal double resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    /// <summary>
    /// Stub-only driver of the stand-in engine, single-threaded: BeginScene, build the objects,
    /// EndScene, then Frame or Run. Before the first BeginScene, objects wake as soon as they exist.
    /// </summary>
    public static class Player
    {
        const double Epsilon = 1e-6;
        const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The fixed frame step, in seconds of game time.</summary>
        public static float deltaTime = 0.02f;
        /// <summary>Set by Application.Quit; Run stops when it is set.</summary>
        public static bool quitRequested;
        internal static int pending;
        internal static double clock;
        internal static bool loaded = true;
        static int frame;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> callbacks = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<Type> engineTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
        static readonly Stopwatch wallClock = Stopwatch.StartNew();
        static double paceWall = -1, paceGame;

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        /// <summary>WWW requests in flight.</summary>
        public static int pendingRequests => Volatile.Read(ref pending);

        /// <summary>Every live scene GameObject (not prefabs, not destroyed), in creation order.</summary>
        public static IEnumerable<GameObject> sceneObjects => objects.Where(o => o.InPlay).ToList();

        /// <summary>Forgets every object, Invoke and coroutine (no callbacks run) and starts loading a new scene.</summary>
        public static void BeginScene()
        {
            // Unity's scene unload calls OnDisable and OnDestroy on the objects it removes; here
            // they are only flagged destroyed, so cleanup code in those callbacks never runs.
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            clock = 0;
            frame = 0;
            paceWall = -1;
            quitRequested = false;
            loaded = false;
        }

        /// <summary>The scene is loaded: Awake then OnEnable for every active scene object, in creation order.</summary>
        public static void EndScene()
        {
            loaded = true;
            foreach (GameObject go in objects.ToArray().Where(o => o.InPlay && o.activeInHierarchy))
            {
                foreach (Behaviour behaviour in go.components.OfType<Behaviour>().ToArray())
                {
                    behaviour.Refresh();
                }
            }
        }

        public static void Run(float seconds)
        {
            double end = clock + seconds;
            while (clock + Epsilon < end && !quitRequested)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            if (pendingRequests == 0)
            {
                paceWall = -1;
            }
            else if (paceWall < 0)
            {
                paceWall = wallClock.Elapsed.TotalSeconds;
                paceGame = clock;
            }
            frame++;
            clock += deltaTime;
            if (paceWall >= 0)
            {
                // While a request is in flight, game time must not run ahead of real time.
                double ahead = clock - paceGame - (wallClock.Elapsed.TotalSeconds - paceWall);
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.IsLive && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                if (behaviour.IsLive)
                {
                    Call(behaviour, "Update");
                }
            }
            RunInvokes();
            RunCoroutines();
            RunDestroys();
        }

        /// <summary>Marks obj's GameObject hierarchy as a prefab asset: out of play, only a template for Instantiate.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            foreach (GameObject part in go?.Tree() ?? Enumerable.Empty<GameObject>())
            {
                part.prefab = true;
            }
            return obj;
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
            }
        }

        /// <summary>A method declared on type or a base class, any access; parameterCount -1 means none or one.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            for (Type t = type; t is not null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(AnyMember).Where(m => m.Name == name))
                {
                    int count = method.GetParameters().Length;
                    if (count == parameterCount || (parameterCount < 0 && count <= 1))
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls a parameterless method by name; an exception is logged and play goes on.</summary>
        internal static void Call(Behaviour target, string name, bool required = false)
        {
            if (!callbacks.TryGetValue((target.GetType(), name), out MethodInfo method))
            {
                method = callbacks[(target.GetType(), name)] = FindMethod(target.GetType(), name, 0);
            }
            if (method is null)
            {
                if (required)
                {
                    Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                }
                return;
            }
            try
            {
                // Like Unity, a Start (or other callback) written as a coroutine runs as one.
                if (method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator routine)
                {
                    ((MonoBehaviour)target).StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = clock + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method is null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => ReferenceEquals(i.owner, owner) && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.Where(i => i.due <= clock + Epsilon).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(entry))
                {
                    continue;
                }
                if (entry.repeat > 0f)
                {
                    entry.due += entry.repeat;
                }
                else
                {
                    invokes.Remove(entry);
                }
                Call(entry.owner, entry.method, true);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => ReferenceEquals(c.owner, owner)))
            {
                coroutine.done = true;
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.lastFrame != frame && IsReady(coroutine.waitingFor, coroutine.resumeAt))
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool IsReady(object waitingFor, double resumeAt)
        {
            switch (waitingFor)
            {
                case WaitForSeconds _: return clock + Epsilon >= resumeAt;
                case WWW www: return www.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        /// <summary>Runs the coroutine up to its next yield; a yielded IEnumerator runs nested first.</summary>
        static void Step(Coroutine coroutine)
        {
            coroutine.lastFrame = frame;
            while (!coroutine.done)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.done = true;
                    break;
                }
                if (!more)
                {
                    coroutine.stack.Pop();
                    coroutine.done = coroutine.stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.waitingFor = top.Current;
                coroutine.resumeAt = clock + ((top.Current as WaitForSeconds)?.seconds ?? 0f);
                break;
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj is not null && !obj.destroyed)
            {
                destroys.Add((obj, clock + delay));
            }
        }

        static void RunDestroys()
        {
            while (destroys.Any(d => d.due <= clock + Epsilon))
            {
                List<Object> due = destroys.Where(d => d.due <= clock + Epsilon).Select(d => d.target).ToList();
                destroys.RemoveAll(d => d.due <= clock + Epsilon);
                due.ForEach(Kill);
            }
        }

        /// <summary>Destroys now: OnDisable then OnDestroy, then the objects become fake-null and leave the scene.</summary>
        static void Kill(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy the Transform of '" + obj.name + "': destroy its GameObject instead.");
                return;
            }
            List<GameObject> gameObjects = (obj as GameObject)?.Tree().ToList() ?? new List<GameObject>();
            List<Component> components = obj is Component single ? new List<Component> { single } : gameObjects.SelectMany(g => g.components).ToList();
            List<Behaviour> awake = components.OfType<Behaviour>().Where(b => b.awoken && b.gameObject.InPlay).ToList();
            foreach (Behaviour behaviour in awake.Where(b => b.live))
            {
                behaviour.live = false;
                Call(behaviour, "OnDisable");
            }
            awake.ForEach(b => Call(b, "OnDestroy"));

            obj.destroyed = true;
            foreach (Component component in components)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            foreach (GameObject go in gameObjects)
            {
                go.destroyed = true;
                objects.Remove(go);
            }
            (obj as GameObject)?.transform.Link(null);
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            components.OfType<Behaviour>().ToList().ForEach(StopCoroutines);
        }

        /// <summary>
        /// Instantiate: clones the GameObject of original with its children and components. Fields are
        /// copied by reflection; references into the cloned hierarchy point to the clone's counterparts.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                throw new ArgumentException("Instantiate: only a GameObject or a Component can be cloned");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + " (Clone)";
            // Unity keeps the active state of the original, but here an inactive prefab gives an
            // active clone; an inactive scene object still gives an inactive one.
            root.active = source.prefab || source.active;
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.localRotation = rotation ?? source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            root.Refresh();
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.active = source.active;
            copy.transform.Link(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => c is not Transform))
            {
                Component clone = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)clone).enabledFlag = behaviour.enabledFlag;
                }
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>Copies the instance fields of type and its bases, stopping at the engine's own base classes.</summary>
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            // Every instance field is copied, private and NonSerialized ones included; Unity's
            // Instantiate copies only serialized fields (public or SerializeField) and leaves the
            // rest as a new instance has them.
            for (Type t = type; t is not null && t != typeof(object) && !engineTypes.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(AnyMember))
                {
                    field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object clone) ? clone : obj;
            }
            Type type = value?.GetType();
            if (type is null || type.IsValueType || value is string || value is Delegate || depth > 10)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                if (copy.Rank == 1 && !type.GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
                    }
                }
                return copy;
            }
            Type generic = type.IsGenericType ? type.GetGenericTypeDefinition() : null;
            if (generic == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            // Dictionaries are copied here, though Unity does not serialize them, so a Unity clone
            // keeps such a field as a fresh instance has it.
            if (generic == typeof(Dictionary<,>))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    copy.Add(CopyValue(entry.Key, map, depth + 1), CopyValue(entry.Value, map, depth + 1));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, type, map, depth + 1);
                return copy;
            }
            // Any other reference, delegates included, is shared with the original here, whereas
            // Unity's Instantiate copies no such field and leaves the clone's own initial value.
            return value;
        }
    }
}
