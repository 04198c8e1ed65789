// Stand-in for the Unity engine: script messages, frames, coroutines, time and scenes.
// Not Unity's code; written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Sends the messages that Unity sends to scripts, found by name, private ones too.
    static class Lifecycle
    {
        static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            Tuple<Type, string> key = Tuple.Create(type, name);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[key] = m;
            }
            return m;
        }

        internal static bool Has(Component c, string name)
        {
            return Find(c.GetType(), name) != null;
        }

        // Calls the message if the script has it; an exception is logged, as Unity does, and the
        // frame goes on.
        internal static bool Send(Component c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
                if (result is IEnumerator && c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void Activate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.enabledCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, "OnDisable");
            }
        }

        // Awake and OnEnable (or OnDisable) for every script of a subtree whose activity changed.
        internal static void HierarchyChanged(GameObject root, bool nowActive)
        {
            if (root.building)
            {
                return;
            }
            List<Component> list = new List<Component>();
            root.transform.Walk(t => list.AddRange(t.gameObject.components));
            foreach (Component c in list)
            {
                if (nowActive && c.gameObject.activeInHierarchy)
                {
                    Activate(c);
                }
                else if (!nowActive && c is Behaviour)
                {
                    Deactivate((Behaviour)c);
                    if (c is MonoBehaviour)
                    {
                        Engine.coroutines.RemoveAll(co => co.owner == c);
                    }
                }
            }
        }
    }

    // Stand-in only: what the host does, building scenes and running frames.
    public static class Engine
    {
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<string> sceneOrder = new List<string>();
        internal static string activeScene = "";

        // Exceptions that scripts threw and the engine logged (Unity logs them and goes on).
        public static List<Exception> Exceptions = new List<Exception>();

        // Registers the code that builds a scene, as the scene file would.
        public static void RegisterScene(string name, Action builder)
        {
            if (!sceneOrder.Contains(name))
            {
                sceneOrder.Add(name);
            }
            scenes[name] = builder;
        }

        // Makes a scene the active one without building it (the scene the host starts in).
        public static void SetActiveScene(string name)
        {
            if (!sceneOrder.Contains(name))
            {
                sceneOrder.Add(name);
            }
            activeScene = name;
        }

        // Forgets every object, coroutine, scene, input and the clock.
        public static void Reset()
        {
            foreach (GameObject g in GameObject.all.ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
            GameObject.all.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            scenes.Clear();
            sceneOrder.Clear();
            activeScene = "";
            Exceptions.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.Reset();
            Physics2D.touching.Clear();
        }

        static IEnumerable<Behaviour> Live()
        {
            return GameObject.all.ToList().SelectMany(g => g.components.ToList()).OfType<Behaviour>();
        }

        static bool Runs(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        // Runs one frame of the given length.
        public static void RunFrame(float seconds = 1f / 60f)
        {
            Time.frameCount++;
            Time.deltaTime = seconds;
            Time.time += seconds;

            foreach (Behaviour b in Live().ToList())
            {
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Lifecycle.Send(b, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, with Time.deltaTime left at the frame
            // length; Unity runs it on its own fixed timestep, zero or more times a frame, and
            // reports the fixed step as Time.deltaTime inside it.
            foreach (Behaviour b in Live().ToList())
            {
                if (Runs(b) && b.started)
                {
                    Lifecycle.Send(b, "FixedUpdate");
                }
            }
            Physics2D.Simulate();
            foreach (Behaviour b in Live().ToList())
            {
                if (Runs(b) && b.started)
                {
                    Lifecycle.Send(b, "Update");
                }
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (coroutines.Contains(co) && co.ReadyInFrame())
                {
                    co.Step();
                }
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (coroutines.Contains(co) && co.waitEndOfFrame)
                {
                    co.Step();
                }
            }
            foreach (Object o in pendingDestroy.ToList())
            {
                DestroyImmediateSafe(o);
            }
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        public static void RunFrames(int count, float seconds = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame(seconds);
            }
        }

        static void DestroyImmediateSafe(Object o)
        {
            Object.DestroyImmediate(o);
        }
    }

    public static class Time
    {
        /// <summary>
        /// These are writable fields here that anyone may set; in Unity, Time.time, Time.deltaTime
        /// and Time.frameCount are read-only properties that only the engine advances.
        /// </summary>
        public static float time;
        public static float deltaTime;
        public static int frameCount;
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool finished;
        internal List<Coroutine> waiters = new List<Coroutine>();
        internal bool waitEndOfFrame;
        internal int waitFrame = -1;
        internal float resumeTime = -1;
        internal bool waitingNested;

        internal bool ReadyInFrame()
        {
            if (waitingNested || waitEndOfFrame)
            {
                return false;
            }
            if (resumeTime >= 0)
            {
                return Time.time >= resumeTime - 1e-4f;
            }
            return waitFrame >= 0 && Time.frameCount > waitFrame;
        }

        // Runs the routine to its next yield.
        internal void Step()
        {
            if (owner.destroyed)
            {
                Finish();
                return;
            }
            waitEndOfFrame = false;
            waitFrame = -1;
            resumeTime = -1;
            waitingNested = false;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || owner.destroyed)
            {
                Finish();
                return;
            }
            object y = routine.Current;
            if (y is WaitForSeconds)
            {
                resumeTime = Time.time + ((WaitForSeconds)y).seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                waitEndOfFrame = true;
            }
            else if (y is Coroutine || y is IEnumerator)
            {
                Coroutine nested = y is Coroutine ? (Coroutine)y : owner.StartCoroutine((IEnumerator)y);
                if (nested == null || nested.finished)
                {
                    Step();
                }
                else
                {
                    waitingNested = true;
                    nested.waiters.Add(this);
                }
            }
            else
            {
                waitFrame = Time.frameCount;
            }
        }

        void Finish()
        {
            finished = true;
            Engine.coroutines.Remove(this);
            foreach (Coroutine w in waiters.ToList())
            {
                if (Engine.coroutines.Contains(w))
                {
                    w.Step();
                }
            }
            waiters.Clear();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        // Stops only the coroutine running that same enumerator.
        public void StopCoroutine(IEnumerator routine)
        {
            Engine.coroutines.RemoveAll(co => co.routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(co => co.owner == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex
        {
            get { return Engine.sceneOrder.IndexOf(name); }
        }

        public bool IsValid()
        {
            return name != null;
        }

        public bool isLoaded
        {
            get { return IsValid() && name == Engine.activeScene; }
        }

        public static bool operator ==(Scene a, Scene b)
        {
            // Two scenes that are not valid compare unequal here, so a default Scene is not even
            // equal to itself; Unity compares the scenes' handles, so two default scenes compare
            // equal.
            return a.IsValid() && b.IsValid() && a.name == b.name;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Scene && this == (Scene)other;
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.GetHashCode();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        // Not valid unless it is the loaded scene.
        public static Scene GetSceneByName(string name)
        {
            return name == Engine.activeScene ? new Scene { name = name } : new Scene();
        }

        // Destroys the scene's objects but those kept on load, builds the named scene through the
        // builder that the host registered, then sends OnLevelWasLoaded.
        public static void LoadScene(string sceneName)
        {
            if (!Engine.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // Loading is immediate here: the old objects are destroyed and the new scene is built
            // before the call returns; Unity finishes LoadScene in the next frame, so the old
            // objects are still present for the rest of the current one.
            foreach (GameObject g in GameObject.all.ToList())
            {
                if (g.transform.parent == null && !g.keepOnLoad)
                {
                    g.DestroyNow();
                }
            }
            Engine.activeScene = sceneName;
            Engine.scenes[sceneName]();
            int index = Engine.sceneOrder.IndexOf(sceneName);
            foreach (Behaviour b in GameObject.all.ToList().SelectMany(g => g.components.ToList()).OfType<Behaviour>())
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy && b.enabled)
                {
                    Lifecycle.Send(b, "OnLevelWasLoaded", index);
                }
            }
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(Engine.sceneOrder[sceneBuildIndex]);
        }
    }
}
