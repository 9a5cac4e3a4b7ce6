// Part of the Unity engine stand-in, not a Unity type: the host's entry point (the player and the tests). It runs the frame loop on
// simulated time, the lifecycle messages (Awake, Start, FixedUpdate, Update, OnDestroy),
// SendMessage, coroutines, invokes and deferred destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Resources are read from a Resources folder beside the running program, not from assets
        /// built into a player as in Unity.
        /// </summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "GameSeed");
        /// <summary>What Input.mousePosition returns.</summary>
        public static Vector3 MousePosition;

        private sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Name;
            public float Time;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<GameObject> _Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _ToStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _Coroutines = new List<Coroutine>();
        private static readonly List<Invocation> _Invokes = new List<Invocation>();
        private static readonly List<Object> _ToDestroy = new List<Object>();
        private static HashSet<KeyCode> _KeysPending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _KeysUp = new HashSet<KeyCode>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> _Methods = new Dictionary<(Type, string), MethodInfo[]>();

        public static bool QuitRequested { get; internal set; }

        /// <summary>Every live (not destroyed) GameObject, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return _Objects.FindAll(o => !o._Destroyed); } }

        #region Host hooks

        /// <summary>One frame of the given simulated length.</summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            Time.frameCount++;
            _KeysUp = _KeysPending;
            _KeysPending = new HashSet<KeyCode>();
            RunStarts();
            // FixedUpdate runs exactly once for each Frame call, whatever its length, whereas
            // Unity runs it zero or more times per frame on a fixed timestep.
            Tick("FixedUpdate");
            Resume(Coroutine.Wait.Fixed);
            // as Unity: what came alive in FixedUpdate starts before this frame's Update and end of frame
            RunStarts();
            Tick("Update");
            RunInvokes();
            Resume(Coroutine.Wait.Frame);
            RunStarts();
            Resume(Coroutine.Wait.EndOfFrame);
            DestroyPending();
            _KeysUp = new HashSet<KeyCode>();
        }

        /// <summary>Destroys every object (OnDestroy runs) and clears time, input, the quit flag and the prefab cache.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _Objects.ToArray())
            {
                DestroyNow(go);
            }
            DestroyPending();
            _Objects.Clear();
            _Behaviours.Clear();
            _ToStart.Clear();
            _Coroutines.Clear();
            _Invokes.Clear();
            _KeysPending.Clear();
            _KeysUp.Clear();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            QuitRequested = false;
            MousePosition = Vector3.zero;
            Prefab.Clear();
        }

        /// <summary>Input.GetKeyUp(key) is true during the next frame.</summary>
        public static void KeyUp(KeyCode key)
        {
            _KeysPending.Add(key);
        }

        internal static bool IsKeyUp(KeyCode key)
        {
            return _KeysUp.Contains(key);
        }

        #endregion

        #region Frame phases

        private static bool Ready(MonoBehaviour mb)
        {
            return !mb._Destroyed && mb.enabled && mb._GameObject.activeInHierarchy;
        }

        /// <summary>
        /// Start for every awoken, enabled, active behaviour that has not had it (also those woken by a Start).
        /// Children start before their parents: the game's views read in Start what their child creators made in theirs.
        /// </summary>
        private static void RunStarts()
        {
            bool progress = true;
            while (progress)
            {
                progress = false;
                // Unity promises no order for Start between objects; here deeper transforms always
                // start first, and equal depths keep list order because OrderByDescending is
                // stable.
                foreach (MonoBehaviour mb in _ToStart.OrderByDescending(x => Depth(x.transform)).ToArray())
                {
                    if (mb._Destroyed || Ready(mb))
                    {
                        _ToStart.RemoveAll(x => ReferenceEquals(x, mb));
                        if (!mb._Destroyed)
                        {
                            mb._Started = progress = true;
                            Dispatch(mb, "Start", null, null);
                        }
                    }
                }
            }
        }

        private static int Depth(Transform t)
        {
            int depth = 0;
            for (; t.parent != null; t = t.parent)
            {
                depth++;
            }
            return depth;
        }

        private static void Tick(string message)
        {
            foreach (MonoBehaviour mb in _Behaviours.ToArray())
            {
                if (mb._Started && Find(mb.GetType(), message, null) != null && Ready(mb))
                {
                    Dispatch(mb, message, null, null);
                }
            }
        }

        private static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine c in _Coroutines.ToArray())
            {
                if (!c._Done && c.Due(phase))
                {
                    c.Step();
                }
            }
            _Coroutines.RemoveAll(c => c._Done);
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in _Invokes.ToArray())
            {
                while (!inv.Cancelled && inv.Time <= Time.time)
                {
                    inv.Cancelled = inv.Owner._Destroyed || inv.Repeat <= 0;
                    inv.Time += inv.Repeat;
                    if (!inv.Owner._Destroyed && !Dispatch(inv.Owner, inv.Name, null, null))
                    {
                        Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Name + " couldn't be called.");
                        inv.Cancelled = true;
                    }
                }
            }
            _Invokes.RemoveAll(i => i.Cancelled);
        }

        #endregion

        #region Lifecycle

        /// <summary>Registers one object (and its behaviours) as live.</summary>
        internal static void MakeLive(GameObject go)
        {
            go._Live = true;
            _Objects.Add(go);
            foreach (Component c in go._Components)
            {
                if (c is MonoBehaviour mb)
                {
                    _Behaviours.Add(mb);
                }
            }
        }

        /// <summary>A built (not live) tree comes alive: registered, then Awake on its active objects, children first.</summary>
        internal static void GoLive(GameObject root)
        {
            MakeLiveTree(root);
            if (root.activeInHierarchy)
            {
                Activate(root);
            }
        }

        private static void MakeLiveTree(GameObject go)
        {
            MakeLive(go);
            foreach (Transform child in go.transform._Children)
            {
                MakeLiveTree(child._GameObject);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                _Behaviours.Add(mb);
                if (c._GameObject.activeInHierarchy)
                {
                    Awake(mb);
                }
            }
        }

        /// <summary>After SetActive or a parent change: Awake what became active for the first time, stop coroutines of what became inactive.</summary>
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!go._Live || go._Destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now && !was)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        // children first: the game's views look up in Awake the creators that their children register in theirs
        private static void Activate(GameObject go)
        {
            foreach (Transform child in go.transform._Children.ToArray())
            {
                if (child._GameObject._ActiveSelf)
                {
                    Activate(child._GameObject);
                }
            }
            foreach (Component c in go._Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._Destroyed)
                {
                    Awake(mb);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go._Components)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                }
            }
            foreach (Transform child in go.transform._Children)
            {
                if (child._GameObject._ActiveSelf)
                {
                    Deactivate(child._GameObject);
                }
            }
        }

        private static void Awake(MonoBehaviour mb)
        {
            if (!mb._Awoken)
            {
                mb._Awoken = true;
                _ToStart.Add(mb);
                Dispatch(mb, "Awake", null, null);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !_ToDestroy.Contains(obj))
            {
                _ToDestroy.Add(obj);
            }
        }

        private static void DestroyPending()
        {
            while (_ToDestroy.Count > 0)
            {
                Object[] batch = _ToDestroy.ToArray();
                _ToDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            _Objects.RemoveAll(o => o._Destroyed);
            _Behaviours.RemoveAll(b => b._Destroyed);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj._Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyTree(go);
                Transform t = go.transform;
                if (t._Parent != null)
                {
                    t._Parent._Children.RemoveAll(x => ReferenceEquals(x, t));
                    t._Parent = null;
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity also refuses it, but logs
                // an error telling the caller to destroy the game object instead.
                if (!(c is Transform))
                {
                    c._GameObject._Components.RemoveAll(x => ReferenceEquals(x, c));
                    Kill(c);
                }
            }
            else
            {
                obj._Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go._Components.ToArray())
            {
                Kill(c);
            }
            foreach (Transform child in go.transform._Children.ToArray())
            {
                DestroyTree(child._GameObject);
            }
            go._Destroyed = true;
        }

        /// <summary>OnDestroy (only for a behaviour that had Awake, as in Unity), then the component is dead.</summary>
        private static void Kill(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb._Awoken)
                {
                    Dispatch(mb, "OnDestroy", null, null);
                }
                StopCoroutines(mb, null);
            }
            c._Destroyed = true;
        }

        #endregion

        #region Messages, coroutines, invokes

        /// <summary>
        /// The method a message reaches: declared on the most derived type that has one of that name with 0 or 1 parameter
        /// (public or not); among overloads, one taking the value, else the parameterless one.
        /// </summary>
        private static MethodInfo Find(Type type, string name, object value)
        {
            if (!_Methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                found = new MethodInfo[0];
                for (Type t = type; t != null && found.Length == 0; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
                }
                _Methods[(type, name)] = found;
            }
            MethodInfo best = null;
            int bestScore = 0;
            foreach (MethodInfo m in found)
            {
                ParameterInfo[] ps = m.GetParameters();
                int score = ps.Length == 0 ? 2 : value != null && ps[0].ParameterType.IsInstanceOfType(value) ? 3 : 1;
                if (score > bestScore)
                {
                    best = m;
                    bestScore = score;
                }
            }
            return best;
        }

        /// <summary>Calls the method; an exception is logged (as Unity does) and swallowed. False when there is no such method.</summary>
        internal static bool Dispatch(MonoBehaviour mb, string name, object value, string coroutineName)
        {
            Coroutine started = null;
            return Dispatch(mb, name, value, coroutineName, ref started);
        }

        /// <summary>As Dispatch; an IEnumerator result is started as a coroutine on the behaviour.</summary>
        internal static bool Dispatch(MonoBehaviour mb, string name, object value, string coroutineName, ref Coroutine started)
        {
            MethodInfo m = Find(mb.GetType(), name, value);
            if (m == null)
            {
                return false;
            }
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
            }
            object result;
            try
            {
                result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return true;
            }
            if (result is IEnumerator routine)
            {
                started = StartCoroutine(mb, routine, coroutineName);
            }
            return true;
        }

        /// <summary>Unity's SendMessage: every behaviour on the object that has the method (enabled or not).</summary>
        internal static void SendMessage(GameObject go, string name, object value)
        {
            // When no behaviour has the method, nothing happens here, whereas Unity's SendMessage
            // with its default RequireReceiver option logs an error that the message has no
            // receiver.
            foreach (Component c in go._Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._Destroyed)
                {
                    Dispatch(mb, name, value, null);
                }
            }
        }

        internal static bool CanRunCoroutine(MonoBehaviour mb)
        {
            if (!mb._Destroyed && mb._GameObject._Live && mb._GameObject.activeInHierarchy)
            {
                return true;
            }
            Debug.LogError("Coroutine couldn't be started because the game object '" + mb._GameObject.name + "' is inactive!");
            return false;
        }

        /// <summary>The first step runs at once, as in Unity.</summary>
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null || !CanRunCoroutine(mb))
            {
                return null;
            }
            Coroutine c = new Coroutine { _Owner = mb, _Name = name };
            c._Stack.Push(routine);
            _Coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>A coroutine that waited for this one goes on at once, as in Unity.</summary>
        internal static void Finished(Coroutine done)
        {
            foreach (Coroutine c in _Coroutines.ToArray())
            {
                if (!c._Done && c._Wait == Coroutine.Wait.Routine && ReferenceEquals(c._Other, done))
                {
                    c.Step();
                }
            }
        }

        /// <summary>Stops the behaviour's coroutines: those started by that name, or all (name null).</summary>
        internal static void StopCoroutines(MonoBehaviour mb, string name)
        {
            foreach (Coroutine c in _Coroutines)
            {
                if (ReferenceEquals(c._Owner, mb) && (name == null || c._Name == name))
                {
                    c._Done = true;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            _Invokes.Add(new Invocation { Owner = mb, Name = name, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            foreach (Invocation inv in _Invokes)
            {
                if (ReferenceEquals(inv.Owner, mb) && (name == null || inv.Name == name))
                {
                    inv.Cancelled = true;
                }
            }
        }

        #endregion
    }
}
