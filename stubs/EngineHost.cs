// Host side of the engine stand-in (not Unity API): the player loop and the life cycle that Unity runs
// for the scripts (Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, coroutines, deferred
// Destroy, scene loading), plus what the host sets: scene builders, script execution order, input,
// and a reset between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int deferDepth, addedCount, sceneToLoad = -1;

        /// <summary>Exceptions thrown by scripts, caught and printed as Unity's console would.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static int ActiveScene { get; private set; } = -1;
        public static int FrameCount { get; private set; }

        /// <summary>Every object that exists, active or not, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void RegisterScene(int buildIndex, Action builder) => sceneBuilders[buildIndex] = builder;

        /// <summary>As Unity's project settings: lower numbers run first; the default is 0.</summary>
        public static void SetExecutionOrder(Type type, int order) => executionOrder[type] = order;

        public static void SetMousePosition(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        public static void PressMouse(int button = 0) => Input.pendingPress.Add(button);
        public static void ReleaseMouse(int button = 0) => Input.pendingRelease.Add(button);
        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

        /// <summary>
        /// Destroys everything, kept objects too, and empties time, input and the screen; the saved
        /// prefs too, unless the reset stands for the player starting the game again.
        /// </summary>
        public static void Reset(bool keepPrefs = false)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            objects.Clear(); kept.Clear(); behaviours.Clear(); pendingStart.Clear();
            coroutines.Clear(); destroyQueue.Clear(); Exceptions.Clear();
            deferDepth = 0; addedCount = 0; sceneToLoad = -1; ActiveScene = -1; FrameCount = 0;
            QuitRequested = false;
            Time.Reset(); Input.Reset(); Screen.Reset();
            if (!keepPrefs) PlayerPrefs.DeleteAll();
        }

        /// <summary>Loads a scene now, as at the end of a frame.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !kept.Contains(o)).ToArray()) DestroyNow(go);
            ActiveScene = buildIndex;
            using (DeferWaking())
            {
                sceneBuilders[buildIndex]();
            }
            Wake(objects.ToArray());
            ProcessDestroys();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>One frame: fixed steps, pending Starts, Update, coroutines, then Destroys and a scene load.</summary>
        public static void Frame()
        {
            FrameCount++;
            Input.BeginFrame();
            Time.BeginFrame(FrameTime);
            while (Time.NextFixedStep())
            {
                foreach (var mb in Sorted(behaviours).Where(b => b.started)) Run(mb, "FixedUpdate");
                foreach (var co in coroutines.Where(c => c.waitingFor is WaitForFixedUpdate).ToArray()) Advance(co);
                Time.EndFixedStep();
            }
            // Pending Starts run after this frame's fixed steps, so a behaviour woken during the
            // previous frame's Update misses FixedUpdate for one frame. Unity calls Start before a
            // behaviour's first FixedUpdate.
            foreach (var mb in Sorted(pendingStart))
            {
                if (mb.destroyed || !mb.isActiveAndEnabled) continue;
                pendingStart.Remove(mb);
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (var mb in Sorted(behaviours).Where(b => b.started)) Run(mb, "Update");
            foreach (var co in coroutines.Where(Due).ToArray()) Advance(co);
            ProcessDestroys();
            if (sceneToLoad >= 0)
            {
                int scene = sceneToLoad;
                sceneToLoad = -1;
                LoadScene(scene);
            }
            Input.EndFrame();
        }

        internal static void RequestSceneLoad(int buildIndex) => sceneToLoad = buildIndex;

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void KeepOnLoad(GameObject root) => kept.Add(root);

        internal static IDisposable DeferWaking()
        {
            deferDepth++;
            return new Deferral();
        }

        sealed class Deferral : IDisposable
        {
            public void Dispose() => deferDepth--;
        }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            mb.addedIndex = addedCount++;
            if (deferDepth == 0 && mb.gameObject.activeInHierarchy) WakeAll(new[] { mb });
        }

        /// <summary>Awake (and OnEnable) for every behaviour under these objects that is active and not awake yet.</summary>
        internal static void Wake(params GameObject[] roots)
        {
            if (deferDepth > 0) return;
            WakeAll(roots.SelectMany(r => r.transform.SelfAndDescendants(false)).Distinct()
                .SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).Where(mb => !mb.awoken).ToList());
        }

        static void WakeAll(IEnumerable<MonoBehaviour> list)
        {
            foreach (var mb in Sorted(list))
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    pendingStart.Add(mb);
                    Call(mb, "Awake");
                }
                if (mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "OnEnable");
            }
        }

        /// <summary>The behaviours whose activity follows this object's: its own and those of children active in themselves.</summary>
        static List<MonoBehaviour> Following(GameObject go) =>
            go.components.OfType<MonoBehaviour>().Concat(go.transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => Following(c.gameObject))).ToList();

        internal static void ActivationChanged(GameObject go, bool becameActive)
        {
            if (deferDepth > 0) return;
            if (becameActive)
            {
                WakeAll(Following(go));
                return;
            }
            var following = Following(go);
            coroutines.RemoveAll(co => following.Contains(co.owner));
            foreach (var mb in Sorted(following).Where(b => b.awoken && b.enabled)) Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (deferDepth > 0 || !(b is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            if (target is null) return;
            destroyQueue.Add((target, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.time <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.time <= Time.time);
            foreach (var (target, _) in due) DestroyNow(target);
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                foreach (var t in go.transform.SelfAndDescendants(true).ToList())
                {
                    foreach (var c in t.gameObject.components.ToList()) Remove(c);
                    objects.Remove(t.gameObject);
                    kept.Remove(t.gameObject);
                    t.gameObject.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (target is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled) Call(mb, "OnDisable");
                Remove(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void Remove(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
                coroutines.RemoveAll(co => co.owner == mb);
            }
            c.destroyed = true;
        }

        /// <summary>
        /// Scripts with equal execution order run in the order they were added. Unity guarantees no
        /// order among them, so the order there can differ.
        /// </summary>
        static List<MonoBehaviour> Sorted(IEnumerable<MonoBehaviour> list) =>
            list.OrderBy(mb => executionOrder.TryGetValue(mb.GetType(), out int o) ? o : 0).ThenBy(mb => mb.addedIndex).ToList();

        static void Run(MonoBehaviour mb, string message)
        {
            if (!mb.destroyed && mb.isActiveAndEnabled) Call(mb, message);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message by name, public or private, the most derived first; false when there is none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object value = null, bool hasValue = false)
        {
            var method = Find(mb.GetType(), name);
            if (method == null) return false;
            var parameters = method.GetParameters();
            try
            {
                object[] args = null;
                if (parameters.Length == 1)
                {
                    var type = parameters[0].ParameterType;
                    object arg = hasValue ? value : null;
                    if (arg != null && !type.IsInstanceOfType(arg))
                    {
                        arg = type.IsEnum ? Enum.ToObject(type, Convert.ToInt32(arg)) : Convert.ChangeType(arg, type);
                    }
                    args = new[] { arg ?? (type.IsValueType ? Activator.CreateInstance(type) : null) };
                }
                if (method.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Console.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>
        /// Anything yielded other than WaitForSeconds and WaitForFixedUpdate resumes on the next
        /// frame, including a nested IEnumerator or a Coroutine. Unity instead waits until that
        /// nested routine has finished.
        /// </summary>
        static bool Due(Coroutine co) => co.waitingFor is WaitForSeconds ? Time.time >= co.resumeTime : !(co.waitingFor is WaitForFixedUpdate) && FrameCount >= co.resumeFrame;

        static void Advance(Coroutine co)
        {
            if (!coroutines.Contains(co)) return;
            bool more = false;
            if (!co.owner.destroyed && co.owner.gameObject.activeInHierarchy)
            {
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            co.waitingFor = co.routine.Current;
            co.resumeFrame = FrameCount + 1;
            if (co.waitingFor is WaitForSeconds wait) co.resumeTime = Time.time + wait.seconds;
        }
    }
}
