// Stand-in for the Unity engine's player loop: not Unity itself. The host registers scenes and
// runs frames; each frame of 0.02 s calls Start, FixedUpdate, the physics step, Update and the
// coroutines, then removes destroyed objects and loads a requested scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float Step = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<(MonoBehaviour owner, IEnumerator routine, double wake)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static List<(Object obj, double when)> doomed = new List<(Object, double)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static double time;
        internal static int scene = -1, nextScene = -1;
        public static bool quit;

        internal static IEnumerable<string> SceneNames => scenes.Select(s => s.name);
        public static IEnumerable<GameObject> SceneObjects => objects.Where(o => o.inScene);

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Forgets scenes, objects, time, input and PlayerPrefs, as a fresh start of the game.</summary>
        public static void Reset()
        {
            scenes.Clear();
            Clear();
            time = 0;
            scene = nextScene = -1;
            quit = false;
            Input.Reset();
            PlayerPrefs.DeleteAll();
            AudioListener.volume = 1;
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        static void Clear()
        {
            objects.ForEach(Kill);
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            routines.Clear();
            doomed.Clear();
            Physics.contacts.Clear();
        }

        /// <summary>Builds scene <paramref name="index"/> in place of the current one.</summary>
        public static void Load(int index)
        {
            Clear();
            scene = index;
            scenes[index].build();
        }

        /// <summary>
        /// A name that was never registered gives -1, so no load happens and nothing is printed;
        /// Unity logs an error for a scene that is not in the build.
        /// </summary>
        internal static void RequestLoad(string name) => nextScene = scenes.FindIndex(s => s.name == name);

        /// <summary>Marks a hierarchy built by the host as a prefab: out of the scene until instantiated.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root.prefab = true;
            foreach (Transform c in root.transform.children)
                Prefab(c.gameObject);
            return root;
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Step); n > 0 && !quit; n--)
                Frame();
        }

        public static void Frame()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // FixedUpdate and the physics step run exactly once per frame here, while Unity runs
            // them zero or more times per frame as its fixed timestep requires.
            Each("FixedUpdate");
            Physics.Simulate(Step);
            Each("Update");
            for (int i = 0; i < routines.Count; i++)
            {
                var r = routines[i];
                if (r.owner.destroyed || r.owner.gameObject.destroyed)
                    routines.RemoveAt(i--);
                else if (r.wake <= time + 1e-6 && Live(r.owner))
                {
                    routines.RemoveAt(i--);
                    StartCoroutine(r.owner, r.routine);
                }
            }
            foreach (var d in doomed.Where(d => d.when <= time + 1e-6).ToList())
            {
                doomed.Remove(d);
                Remove(d.obj);
            }
            Input.EndFrame();
            time = Math.Round((time + Step) / Step) * Step;
            if (nextScene >= 0)
            {
                var n = nextScene;
                nextScene = -1;
                Load(n);
            }
        }

        static bool Live(MonoBehaviour b) => b.gameObject.inScene && b.gameObject.activeInHierarchy;

        static void Each(string method)
        {
            for (int i = 0, count = behaviours.Count; i < count; i++)
                if (behaviours[i].started && Live(behaviours[i]))
                    Call(behaviours[i], method);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                Call(b, m, args.Length == 0 ? null : args);
        }

        internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                if (m.Invoke(b, args) is IEnumerator routine)
                    StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        /// <summary>Runs a coroutine to its next yield and keeps it until its wait is over.</summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                // Any yielded value other than WaitForSeconds resumes on the next frame, so a
                // yielded nested coroutine is not waited for, unlike Unity, which waits for it to
                // finish.
                if (routine.MoveNext())
                    routines.Add((owner, routine, time + Math.Max(1e-3, (routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        internal static void Destroy(Object obj, double when) => doomed.Add((obj, when));

        static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                foreach (var o in Hierarchy(go))
                    Kill(o);
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.gameObject.destroyed);
            }
        }

        static void Kill(GameObject o)
        {
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Hierarchy(c.gameObject)));

        /// <summary>Copies a hierarchy with its components; references into it point at the copies.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            foreach (var o in Hierarchy(original))
            {
                var copy = new GameObject { name = o.name, tag = o.tag };
                copy.SetActive(o.activeSelf);
                map[o] = copy;
                foreach (var c in o.components)
                    map[c] = c.MemberwiseCopy();
            }
            foreach (var o in Hierarchy(original))
                foreach (var c in o.components)
                {
                    var copy = (Component)map[c];
                    if (copy is MonoBehaviour b)
                        b.started = false;
                    // Private fields are copied and remapped too, where Unity's Instantiate
                    // carries over only serialized fields.
                    for (var t = copy.GetType(); t != typeof(object); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            f.SetValue(copy, Remap(f.GetValue(copy), map));
                    ((GameObject)map[o]).Attach(copy);
                }
            var root = (GameObject)map[original];
            root.name = original.name + "(Clone)";
            root.transform.parent = null;
            root.transform.position = position;
            root.transform.rotation = rotation;
            return root;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var copy))
                return copy;
            if (value is Array a)
            {
                var array = (Array)a.Clone();
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(Remap(array.GetValue(i), map), i);
                return array;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copyList = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copyList.Add(Remap(item, map));
                return copyList;
            }
            return value;
        }
    }
}
