// The host's side of the engine stand-in (no game file uses it): scene builders, the frame loop, input and a reset between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation
        {
            public string method;
            public float due, rate;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static List<Action> later = new List<Action>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        static int building;
        static float fixedClock;

        internal static readonly List<string> errors = new List<string>();
        internal static event Action fixedStep, afterUpdate, afterLateUpdate, onReset;

        /// <summary>Where Debug output goes (standard output unless set).</summary>
        public static Action<string> log = Console.WriteLine;
        /// <summary>Errors and exceptions logged since the last reset.</summary>
        public static IReadOnlyList<string> Errors { get { return errors; } }
        public static IReadOnlyList<string> OpenedUrls { get { return Application.openedUrls; } }
        public static bool QuitRequested { get { return Application.quitRequested; } }
        public static RuntimePlatform Platform { get { return Application.platform; } set { Application.platform = value; } }

        public static void RegisterScene(string name, Action builder)
        {
            if (!builders.ContainsKey(name)) sceneNames.Add(name);
            builders[name] = builder;
        }

        /// <summary>Loads a scene at once, as the editor's Play does with the open scene.</summary>
        public static void LoadScene(string name)
        {
            if (builders.ContainsKey(name)) PerformLoad(name, null);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        /// <summary>Runs the action with Awake and OnEnable held back, as a scene's objects are all made before any wakes.</summary>
        public static void Build(Action make)
        {
            building++;
            try { make(); }
            finally
            {
                building--;
                if (building == 0) WakeAll();
            }
        }

        /// <summary>Marks a tree as an asset (a prefab): it never runs and survives scene loads; Instantiate makes live copies.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.isAsset = true;
            return root;
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
        /// <summary>
        /// Every frame here advances time by the same Time.frameLength, so a given span always runs
        /// the same number of frames. In Unity, frame times vary from frame to frame.
        /// </summary>
        public static void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds / Time.frameLength - 1e-3)); }

        public static void Press(string button) { Input.SetButton(button, true); }
        public static void Release(string button) { Input.SetButton(button, false); }
        public static void SetAxis(string axis, float value) { Input.SetAxis(axis, value); }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            destroys.Clear();
            later = new List<Action>();
            sceneNames.Clear();
            builders.Clear();
            errors.Clear();
            pendingScene = null;
            pendingOperation = null;
            building = 0;
            fixedClock = 0f;
            Time.Reset();
            // The generator is seeded with 0 on each Reset, so random draws repeat identically
            // across runs. Unity starts its generator from a different seed each session.
            Random.source = new System.Random(0);
            Input.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            SceneManager.Reset();
            ClearScriptStatics();
            if (onReset != null) onReset();
        }

        static List<KeyValuePair<FieldInfo, object>> initialStatics;

        // As a domain reload would: the scripts' static fields start again from their first values
        // (events, object and interface references empty; collections refilled with what they first held).
        static void ClearScriptStatics()
        {
            // The baseline is read at the first Reset rather than at start-up. Statics changed
            // before that call are therefore what every later Reset restores, whereas a domain
            // reload goes back to the field initializers.
            if (initialStatics == null)
            {
                initialStatics = new List<KeyValuePair<FieldInfo, object>>();
                string stubs = typeof(Host).Assembly.GetName().Name;
                Func<Assembly[]> scripts = () => AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == stubs)).ToArray();
                foreach (Assembly a in scripts())
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                        try { Assembly.Load(r); }
                        catch (Exception) { }
                foreach (Assembly a in scripts())
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types.Where(t => !t.ContainsGenericParameters))
                    {
                        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsLiteral && !(f.IsInitOnly && !(f.GetValue(null) is IList || f.GetValue(null) is IDictionary)))
                                initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, CopyStatic(f.GetValue(null))));
                    }
                }
            }
            // Unlike a domain reload, static constructors don't run again, and readonly fields
            // holding neither a list nor a dictionary keep their current value. Restored
            // references point to the first objects themselves, so such objects keep any state
            // they gained since. The same holds for elements put back into an array, list or
            // dictionary.
            foreach (var pair in initialStatics)
            {
                FieldInfo f = pair.Key;
                object first = typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsInterface ? null : pair.Value;
                if (!f.IsInitOnly) f.SetValue(null, CopyStatic(first));
                else if (f.GetValue(null) is Array array) Array.Copy((Array)first, array, array.Length);
                else if (f.GetValue(null) is IList list)
                {
                    list.Clear();
                    foreach (object o in (IList)first) list.Add(o);
                }
                else if (f.GetValue(null) is IDictionary dict)
                {
                    dict.Clear();
                    foreach (DictionaryEntry e in (IDictionary)first) dict[e.Key] = e.Value;
                }
            }
        }

        static object CopyStatic(object v)
        {
            if (v is Array a) return a.Clone();
            if (v is IList || v is IDictionary) return Activator.CreateInstance(v.GetType(), v);
            return v;
        }

        internal static void Later(Action action) { later.Add(action); }

        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.frameLength * Time.timeScale;
            Time.unscaledTime += Time.frameLength;
            List<Action> now = later;
            later = new List<Action>();
            foreach (Action a in now) Guard(a);

            fixedClock += Time.frameLength * Time.timeScale;
            // Every owed fixed step runs, however many there are. Unity caps the time simulated
            // per frame at Time.maximumDeltaTime and drops the rest.
            while (fixedClock >= Time.fixedDeltaTime - 1e-5f && Time.fixedDeltaTime > 0f)
            {
                fixedClock -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                RunStarts();
                foreach (MonoBehaviour b in Running()) Call(b, "FixedUpdate", null, false);
                if (fixedStep != null) Guard(fixedStep);
                StepCoroutines(Coroutine.Phase.Fixed);
                Time.inFixedStep = false;
            }

            RunStarts();
            foreach (MonoBehaviour b in behaviours.ToArray()) RunInvocations(b);
            foreach (MonoBehaviour b in Running()) Call(b, "Update", null, false);
            StepCoroutines(Coroutine.Phase.Update);
            if (afterUpdate != null) Guard(afterUpdate);
            RunStarts();
            foreach (MonoBehaviour b in Running()) Call(b, "LateUpdate", null, false);
            if (afterLateUpdate != null) Guard(afterLateUpdate);
            StepCoroutines(Coroutine.Phase.EndOfFrame);

            // Timed destroys happen only after the end-of-frame coroutines have resumed. Unity
            // finishes pending destroys after the update loop and before rendering, so before
            // WaitForEndOfFrame resumes.
            DestroyDue();
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                PerformLoad(name, op);
            }
            Input.NextFrame();
        }

        static void DestroyDue()
        {
            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time)
                {
                    destroys.Remove(d);
                    if (d.Key) DestroyNow(d.Key);
                }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            errors.Add(e.ToString());
            if (log != null) log("Exception: " + e);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return behaviours.ToArray().Where(b => b.awoken && b.started && b.isActiveAndEnabled && !b.owner.isAsset);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.startQueued && !b.started && b.isActiveAndEnabled && !b.owner.isAsset)
                {
                    b.started = true;
                    Call(b, "Start", null, false);
                }
        }

        static void RunInvocations(MonoBehaviour b)
        {
            foreach (Invocation i in b.invocations.ToArray())
            {
                if (b.destroyed || i.due > Time.time || !b.invocations.Contains(i)) continue;
                if (i.rate >= 0f) i.due += Mathf.Max(i.rate, Time.frameLength);
                else b.invocations.Remove(i);
                Call(b, i.method, null, false);
            }
        }

        static void StepCoroutines(Coroutine.Phase phase)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                foreach (Coroutine c in b.coroutines.ToArray()) c.Step(phase);
        }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed && !o.isAsset).ToArray(); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            lock (methods)
            {
                if (methods.TryGetValue(key, out MethodInfo m)) return m;
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                return methods[key] = m;
            }
        }

        /// <summary>Calls a message method by name (private ones too); a coroutine-shaped one is started as a coroutine.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[ps.Length];
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args[0] = arg == null || pt.IsInstanceOfType(arg) ? arg : arg is IConvertible ? Convert.ChangeType(arg, pt) : null;
                if (args[0] == null && pt.IsValueType) args[0] = Activator.CreateInstance(pt);
            }
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (building == 0 && c.owner.activeInHierarchy && !c.owner.isAsset) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null, false);
            }
            if (b.enabled && !b.destroyed && b.owner.activeInHierarchy && !b.enableCalled)
            {
                b.enableCalled = true;
                b.startQueued = true;
                Call(b, "OnEnable", null, false);
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable", null, false);
        }

        static void WakeAll()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour b && !b.destroyed && go.activeInHierarchy) Wake(b);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (building > 0 || go.isAsset || wasActive == go.activeInHierarchy) return;
            foreach (GameObject o in Tree(go))
                foreach (Component c in o.components.ToArray())
                    if (c is MonoBehaviour b && !b.destroyed)
                    {
                        if (wasActive) Sleep(b);
                        else if (o.activeInHierarchy) Wake(b);
                    }
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject o in Tree(child.gameObject)) yield return o;
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (building > 0 || !(behaviour is MonoBehaviour b) || b.owner.isAsset) return;
            if (b.enabled) Wake(b);
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable", null, false);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            // A Transform given here destroys its whole GameObject. Unity refuses to destroy a
            // Transform and logs an error instead.
            if (obj is GameObject go)
            {
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                go.transform.parentTransform = null;
                foreach (GameObject o in Tree(go).ToArray())
                {
                    foreach (Component c in o.components.ToArray()) DestroyComponent(c);
                    o.destroyed = true;
                    objects.Remove(o);
                }
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (!b.owner.isAsset) Sleep(b);
                b.invocations.Clear();
                if (b.awoken && !b.owner.isAsset) Call(b, "OnDestroy", null, false);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        internal static void QueueLoad(string name, AsyncOperation op)
        {
            if (name == null || !builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
            pendingOperation = op;
        }

        static void PerformLoad(string name, AsyncOperation op)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.transform.parentTransform == null && go.ownScene != Scene.dontDestroy) DestroyNow(go);
            SceneManager.active = new Scene(name);
            Build(builders[name]);
            if (op != null) op.isDone = true;
            SceneManager.RaiseLoaded(SceneManager.active);
            DestroyDue();
        }

        internal static string SceneName(int index) { return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null; }

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component)) return (T)original.ShallowCopy();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            building++;
            try
            {
                copy = CloneTree(source, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is GameObject) continue;
                    Serializer.CopyFields(pair.Key, pair.Value, o => map.TryGetValue(o, out Object m) ? m : o);
                    if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
                }
                foreach (var pair in map.ToArray()) if (pair.Value is MonoBehaviour mb) Added(mb);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
                if (placement != null)
                {
                    copy.transform.position = placement.Item1;
                    copy.transform.rotation = placement.Item2;
                }
            }
            finally { building--; }
            // Only the copy wakes now, as Instantiate does; objects of a scene still loading wake in their turn.
            if (building == 0)
                foreach (GameObject o in Tree(copy))
                    if (o.activeInHierarchy)
                        foreach (Component c in o.components.ToArray())
                            if (c is MonoBehaviour b && !b.destroyed && o.activeInHierarchy) Wake(b);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.active = source.active;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.parentTransform = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }
    }
}
