// Stand-in for the Unity engine (not rebuilt here): the frame loop that runs the scripts as Unity 4
// does. The start and the tests call Step for each frame and Reset to clear every object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        internal class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double time;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<AudioSource> playing = new List<AudioSource>();
        private static HashSet<long> overlaps = new HashSet<long>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static double now;
        internal static int frame;

        /// <summary>
        /// Every live object, prefab assets included, in the order they were made.
        /// </summary>
        public static IList<GameObject> Objects { get { return objects.AsReadOnly(); } }

        /// <summary>
        /// Makes a prefab asset: it keeps its components and children, but nothing in it runs;
        /// Instantiate makes working copies of it.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.isAsset = true;
            return prefab;
        }

        /// <summary>
        /// Clears every object, as a quit does (scripts get OnDisable; what still refers to an
        /// object sees it destroyed), and the frame count.
        /// </summary>
        public static void Reset()
        {
            // Scripts get only OnDisable here; when the player quits, Unity also sends
            // OnApplicationQuit before it and OnDestroy after it.
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                Disable(behaviour);
            }
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            playing.Clear();
            overlaps.Clear();
            Input.Clear();
            Social.Active = null;
            now = 0;
            frame = 0;
            Time.time = 0f;
            Time.deltaTime = FrameTime;
        }

        /// <summary>
        /// One frame: Start for new scripts, physics (movement, then trigger enters), Update,
        /// coroutines and invokes that are due, LateUpdate, then the destroys asked for.
        /// </summary>
        public static void Step()
        {
            frame++;
            now += FrameTime;
            Time.time = (float)now;
            // Every frame lasts exactly FrameTime, which is 1/60 s; in Unity, deltaTime follows
            // the real time between frames.
            Time.deltaTime = FrameTime;

            foreach (MonoBehaviour behaviour in startQueue.ToArray())
            {
                if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
                {
                    continue;
                }
                startQueue.Remove(behaviour);
                behaviour.started = true;
                Call(behaviour, "Start");
            }

            RunPhysics();
            RunAudio();

            foreach (MonoBehaviour behaviour in Running())
            {
                Call(behaviour, "Update");
            }
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour behaviour in Running())
            {
                Call(behaviour, "LateUpdate");
            }

            Input.EndFrame();
            foreach (Object obj in destroyQueue.ToArray())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
        }

        private static List<MonoBehaviour> Running()
        {
            return behaviours.FindAll(b => b.started && !b.destroyed && b.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Awake (once), then OnEnable, for a script whose object is active; Start waits for the
        /// next frame.
        /// </summary>
        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                behaviours.Add(behaviour);
                startQueue.Add(behaviour);
                Call(behaviour, "Awake");
            }
            if (!behaviour.enabledCalled && !behaviour.destroyed)
            {
                behaviour.enabledCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in Tree(root))
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour)
                    {
                        Awaken((MonoBehaviour)component);
                    }
                }
            }
        }

        /// <summary>
        /// OnDisable for the scripts of every object under root that is active now; their
        /// coroutines stop.
        /// </summary>
        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in Tree(root))
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null)
                    {
                        Disable(behaviour);
                        StopAll(behaviour);
                    }
                }
            }
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.enabledCalled)
            {
                behaviour.enabledCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        private static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> all = new List<GameObject> { root };
            for (int i = 0; i < all.Count; i++)
            {
                foreach (Transform child in all[i].transform)
                {
                    all.Add(child.gameObject);
                }
            }
            return all;
        }

        private static void StopAll(MonoBehaviour behaviour)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner == (object)behaviour)
                {
                    coroutine.finished = true;
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == (object)null)
            {
                DestroyComponent((Component)obj);
                return;
            }
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            foreach (GameObject part in Tree(go))
            {
                foreach (Component component in part.components.ToArray())
                {
                    DestroyComponent(component);
                }
                part.destroyed = true;
                objects.Remove(part);
            }
            go.transform.SetParentLocal(null);
        }

        private static void DestroyComponent(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                // A destroyed script gets OnDisable but never OnDestroy, which Unity calls when a
                // script that has awoken is destroyed.
                Disable(behaviour);
                behaviours.Remove(behaviour);
                startQueue.Remove(behaviour);
                StopAll(behaviour);
                invokes.RemoveAll(i => i.owner == (object)behaviour);
            }
            component.destroyed = true;
            component.gameObject.components.Remove(component);
        }

        /// <summary>
        /// Calls the named method with no arguments, or with the given ones, found on the runtime
        /// type or a base type (private ones too); virtual ones run their override. An exception
        /// is logged, as Unity does, and the frame goes on.
        /// </summary>
        internal static object Call(MonoBehaviour behaviour, string methodName, params object[] args)
        {
            MethodInfo method = Find(behaviour.GetType(), methodName, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo Find(Type type, string methodName, int argumentCount)
        {
            string key = type.FullName + "." + methodName + "/" + argumentCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == argumentCount)
                    {
                        found = method;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            string[] stack = (e.StackTrace ?? string.Empty).Split('\n');
            // Only the top line of the stack trace is kept; Unity's console keeps the whole trace.
            Debug.LogError(e.GetType().Name + ": " + e.Message + (stack.Length > 0 ? "\n" + stack[0].Trim() : string.Empty));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (routine == null)
            {
                return coroutine;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return coroutine;
            }
            if (Advance(coroutine))
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        /// <summary>
        /// Runs the coroutine to its next yield; false once it has ended.
        /// </summary>
        private static bool Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutine.finished = true;
                return false;
            }
            // Any yielded value other than WaitForSeconds resumes on the next frame, a yielded
            // Coroutine included; Unity waits for a yielded coroutine to finish.
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeFrame = frame + 1;
            coroutine.resumeTime = wait != null ? now + wait.seconds - 1e-6 : 0;
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.finished || coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.finished = true;
                    continue;
                }
                if (frame >= coroutine.resumeFrame && now >= coroutine.resumeTime)
                {
                    Advance(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.finished);
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (now >= invoke.time - 1e-6 && invokes.Remove(invoke) && !invoke.owner.destroyed)
                {
                    Call(invoke.owner, invoke.methodName);
                }
            }
        }

        /// <summary>
        /// Moves every rigidbody by its velocity, then calls OnTriggerEnter(other) on the scripts of
        /// both objects for each pair of colliders that began to overlap (on the x-y plane).
        /// </summary>
        private static void RunPhysics()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody body = go.rigidbody;
                if (body != null)
                {
                    // Moves by velocity alone, once per frame, and nothing here changes velocity;
                    // a Unity rigidbody also has gravity, drag, collision response and a fixed
                    // physics step.
                    go.transform.position += body.velocity * Time.deltaTime;
                }
                Collider collider = go.collider;
                if (collider != null)
                {
                    colliders.Add(collider);
                }
            }
            HashSet<long> current = new HashSet<long>();
            List<Collider[]> entered = new List<Collider[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    Vector3 distance = a.transform.position - b.transform.position;
                    float reach = a.WorldRadius + b.WorldRadius;
                    // Any two active colliders count, with no rigidbody needed; Unity sends
                    // trigger messages only when one collider of the pair is a trigger and one
                    // object has a rigidbody.
                    if (distance.x * distance.x + distance.y * distance.y < reach * reach)
                    {
                        long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                        current.Add(key);
                        if (!overlaps.Contains(key))
                        {
                            entered.Add(new Collider[] { a, b });
                        }
                    }
                }
            }
            overlaps = current;
            // Only OnTriggerEnter is sent; Unity also sends OnTriggerStay while a pair overlaps
            // and OnTriggerExit when it parts.
            foreach (Collider[] pair in entered)
            {
                SendTrigger(pair[0], pair[1]);
                SendTrigger(pair[1], pair[0]);
            }
        }

        private static void SendTrigger(Collider self, Collider other)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in self.gameObject.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                // Only scripts whose OnEnable has run get the call; Unity sends trigger messages
                // to disabled scripts as well.
                if (behaviour != null && behaviour.enabledCalled)
                {
                    Call(behaviour, "OnTriggerEnter", other);
                }
            }
        }

        private static void RunAudio()
        {
            foreach (AudioSource source in playing.ToArray())
            {
                source.Advance(Time.deltaTime);
            }
        }
    }
}
