// Stand-in for Unity's engine: objects, components, transforms, lifecycle, coroutines, and the host API (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type type)
        {
            m_Type0 = type;
        }
    }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// This stub gives only the bare name, while Unity's ToString also appends the object's
        /// type in parentheses, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// In this stub only the root of a prefab made with Engine.Prefab can be cloned, and
        /// anything else throws. The copy is rebuilt by running that prefab's builder again, so
        /// changes made to the original after it was built are not carried over. Unity's
        /// Instantiate copies any object, scene objects included, in its current state.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, true, position, rotation);

        // Takes effect at the end of the frame (or the first frame end after the delay).
        public static void Destroy(Object obj, float t = 0f)
        {
            // Passing a Transform here does nothing in this stub and gives no message, while Unity
            // refuses to destroy a Transform and logs an error.
            if (!ReferenceEquals(obj, null))
            {
                Engine.pending.Add((obj, Engine.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!ReferenceEquals(go, null))
            {
                go.transform.root.gameObject.kept = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true, isAsset, live, kept;
        internal Func<GameObject> build;

        /// <summary>
        /// This stub accepts any string as a tag, unlike Unity, which throws when a tag that is not
        /// defined in the project's tag list is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive != value)
            {
                Engine.ChangeActive(this, () => selfActive = value);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(comps.OfType<T>());
            foreach (Transform child in tr.children)
            {
                child.go.Collect(found, includeInactive);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            }
            if (type == typeof(RectTransform))
            {
                return tr is RectTransform ? tr : tr.BecomeRect();
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (!isAsset) Engine.comps.Add(c);
            if (live) Engine.Wake(c);
            return c;
        }

        /// <summary>
        /// In this stub a message that no script on the object handles is dropped silently. Unity's
        /// SendMessage, whose default options require a receiver, logs an error in that case.
        /// </summary>
        public void SendMessage(string methodName) => Engine.Send(this, methodName, null);
        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value);

        /// <summary>
        /// This stub matches only an exact name, while Unity treats a name that contains '/' as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);

        /// <summary>
        /// In this stub a tag that is not defined just gives an empty array, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => !o.destroyed && o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enableCalled;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        internal virtual bool IsOn => true;

        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => Engine.Send(go, methodName, null);
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (destroyed || !go.live || !go.activeInHierarchy) return;
                if (on) Engine.Wake(this);
                else Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled => on && go.activeInHierarchy;
        internal override bool IsOn => on;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName) => Engine.invokes.ForEach(i => { if (i.owner == this && i.method == methodName) i.cancelled = true; });
        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => !i.cancelled && i.owner == this && i.method == methodName);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Transform parent { get => parentT; set => SetParent(value, true); }

        public Transform root => parentT == null ? this : parentT.root;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Engine.ChangeActive(go, () =>
            {
                parentT?.children.Remove(this);
                parentT = p;
                p?.children.Add(this);
            });
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p == null ? ws : Div(ws, p.lossyScale);
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // AddComponent<RectTransform>: the RectTransform takes this transform's place.
        internal RectTransform BecomeRect()
        {
            RectTransform r = new RectTransform { go = go, parentT = parentT, children = children };
            r.localPosition = localPosition;
            r.localRotation = localRotation;
            r.localScale = localScale;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
            children.ForEach(c => c.parentT = r);
            go.comps[go.comps.IndexOf(this)] = r;
            go.tr = r;
            destroyed = true;
            return r;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// This stub always centres the rect on the pivot with the size of sizeDelta, so sizeDelta
        /// (200, 100) gives x -100, y -50, width 200, height 100. Unity's rect also depends on the
        /// pivot and, with stretched anchors, on the parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int readyFrame;
        internal float readyTime;
        internal Coroutine waitFor;
    }

    // The host's side of the engine: world, frame loop, scenes and prefabs.
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Func<GameObject>> resources = new Dictionary<string, Func<GameObject>>();
        public static readonly List<Action> tickers = new List<Action>();
        public static readonly List<string> log = new List<string>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly List<KeyCode> keysUp = new List<KeyCode>();
        public static bool quitRequested;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static string sceneName { get; private set; }

        internal const float deltaTime = 1f / 30f;
        const float Eps = 1e-4f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<(Object obj, float at)> pending = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        static List<Action> nextFrame = new List<Action>();
        static List<GameObject> building;
        static int assetDepth;
        static string sceneToLoad;
        static bool inEndOfFrame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; public bool cancelled; }

        public static void Reset(string dataFolder, int seed)
        {
            objects.ForEach(o => o.destroyed = true);
            comps.ForEach(c => c.destroyed = true);
            objects.Clear(); comps.Clear(); pending.Clear(); coroutines.Clear(); invokes.Clear(); tickers.Clear();
            log.Clear(); touches.Clear(); keysUp.Clear(); assets.Clear(); nextFrame.Clear();
            building = null;
            sceneToLoad = sceneName = null;
            assetDepth = frameCount = 0;
            time = 0f;
            quitRequested = inEndOfFrame = false;
            Camera.cached = null;
            Application.persistentDataPath = dataFolder;
            PlayerPrefs.Load();
            Random.InitState(seed);
        }

        public static GameObject Prefab(Func<GameObject> build)
        {
            assetDepth++;
            try
            {
                GameObject asset = build();
                asset.build = build;
                return asset;
            }
            finally
            {
                assetDepth--;
            }
        }

        public static IEnumerable<GameObject> Roots() => objects.Where(o => !o.destroyed && o.tr.parentT == null).ToList();

        public static void ApplicationPause(bool paused) => CallAll("OnApplicationPause", paused);

        public static void ApplicationQuit()
        {
            CallAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        static void CallAll(string method, object arg)
        {
            foreach (Component c in comps.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && c.awoken && c.go.activeInHierarchy) Call(c, method, arg);
            }
        }

        public static void Frame()
        {
            frameCount++;
            time = frameCount * deltaTime;
            List<Action> due = nextFrame;
            nextFrame = new List<Action>();
            Component[] list = comps.ToArray();
            foreach (Component c in list)
            {
                if (Runs(c) && !c.started)
                {
                    c.started = true;
                    if (Call(c, "Start", null) is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
                }
            }
            foreach (Component c in list)
            {
                if (Runs(c) && c.started) Call(c, "Update", null);
            }
            due.ForEach(a => Guard(a));
            StepRoutines(false);
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (i.owner.destroyed)
                {
                    i.cancelled = true;
                }
                else if (time + Eps >= i.at)
                {
                    if (i.repeat > 0f) i.at += i.repeat;
                    else i.cancelled = true;
                    Call(i.owner, i.method, null);
                }
            }
            invokes.RemoveAll(i => i.cancelled);
            tickers.ToList().ForEach(t => Guard(t));
            inEndOfFrame = true;
            StepRoutines(true);
            inEndOfFrame = false;
            for (int k = pending.FindIndex(p => time + Eps >= p.at); k >= 0; k = pending.FindIndex(p => time + Eps >= p.at))
            {
                Object o = pending[k].obj;
                pending.RemoveAt(k);
                DestroyNow(o);
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadSceneNow(name);
            }
            touches.Clear();
            keysUp.Clear();
            comps.RemoveAll(c => c.destroyed);
            objects.RemoveAll(o => o.destroyed);
        }

        static bool Runs(Component c) => c is MonoBehaviour && !c.destroyed && c.awoken && c.IsOn && c.go.activeInHierarchy;

        internal static void Later(Action a) => nextFrame.Add(a);
        internal static void LoadScene(string name) => sceneToLoad = name;

        static void LoadSceneNow(string name)
        {
            foreach (GameObject root in Roots())
            {
                if (!root.kept) DestroyNow(root);
            }
            sceneName = name;
            Action builder = scenes[name];
            WakeAll(BuildLive(() => { builder(); return null; }, out _));
        }

        internal static void Register(GameObject go)
        {
            if (assetDepth > 0)
            {
                go.isAsset = true;
                return;
            }
            objects.Add(go);
            if (building != null) building.Add(go);
            else go.live = true;
        }

        static List<GameObject> BuildLive(Func<GameObject> build, out GameObject root)
        {
            List<GameObject> saved = building, made = new List<GameObject>();
            building = made;
            try
            {
                root = build();
            }
            finally
            {
                building = saved;
                made.ForEach(g => g.live = true);
            }
            return made;
        }

        static void WakeAll(List<GameObject> made)
        {
            foreach (GameObject g in made)
            {
                foreach (Component c in g.comps.ToArray()) Wake(c);
            }
        }

        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src?.build == null)
            {
                throw new InvalidOperationException("Instantiate: '" + original?.name + "' is not the root of a prefab made with Engine.Prefab");
            }
            GameObject copy;
            if (assetDepth > 0)
            {
                copy = src.build();
                copy.build = src.build;
            }
            else
            {
                List<GameObject> made = BuildLive(src.build, out copy);
                copy.build = src.build;
                copy.name = src.name + "(Clone)";
                if (place)
                {
                    copy.tr.position = position;
                    copy.tr.rotation = rotation;
                }
                WakeAll(made);
            }
            return original is Component c ? copy.GetComponent(c.GetType()) : copy;
        }

        // Awake (once) and OnEnable for a component whose object is active.
        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            if (c.IsOn && !c.enableCalled && !c.destroyed && c.go.activeInHierarchy)
            {
                c.enableCalled = true;
                Call(c, "OnEnable", null);
            }
        }

        internal static void Disable(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Call(c, "OnDisable", null);
        }

        // Applies a change that may (de)activate a subtree, then runs the lifecycle for what changed.
        internal static void ChangeActive(GameObject root, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            Subtree(root, tree);
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            if (!root.live) return;
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].destroyed || before[i] == tree[i].activeInHierarchy) continue;
                foreach (Component c in tree[i].comps.ToArray())
                {
                    if (before[i])
                    {
                        Disable(c);
                        if (c is MonoBehaviour m) StopRoutines(m);
                    }
                    else
                    {
                        Wake(c);
                    }
                }
            }
        }

        static void Subtree(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform t in g.tr.children) Subtree(t.go, into);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Component c in g.comps.ToArray()) Kill(c);
                foreach (Transform child in g.tr.children.ToArray()) DestroyNow(child.go);
                g.destroyed = true;
                g.tr.parentT?.children.Remove(g.tr);
                g.tr.destroyed = true;
            }
            else if (o is Component c && !(c is Transform))
            {
                Kill(c);
                c.go.comps.Remove(c);
            }
            else if (!(o is Component))
            {
                o.destroyed = true;
            }
        }

        static void Kill(Component c)
        {
            if (c is Transform) return;
            if (c.go.live)
            {
                Disable(c);
                if (c.awoken) Call(c, "OnDestroy", null);
            }
            c.destroyed = true;
            if (c is MonoBehaviour m)
            {
                StopRoutines(m);
                invokes.ForEach(i => { if (i.owner == m) i.cancelled = true; });
            }
        }

        internal static void Send(GameObject go, string method, object arg)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.comps.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) Call(c, method, arg);
            }
        }

        // Finds a method by name on the type or its bases (any visibility), with at most one parameter.
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
            }
            methods[(type, name)] = found;
            return found;
        }

        // Unity logs an exception thrown by a script and carries on with the frame.
        internal static object Call(object target, string name, object arg)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException t ? t.InnerException : e);
                return null;
            }
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void Report(Exception e)
        {
            log.Add("Exception: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner) => coroutines.ForEach(c => { if (c.owner == owner) c.done = true; });

        static void StepRoutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFrame || frameCount < co.readyFrame || time + Eps < co.readyTime) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (co.owner.destroyed) co.done = true;
                else Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.readyFrame = frameCount + 1;
                co.readyTime = 0f;
                co.endOfFrame = false;
                co.waitFor = y as Coroutine;
                if (y is WaitForSeconds w)
                {
                    co.readyTime = time + w.seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.endOfFrame = true;
                    co.readyFrame = inEndOfFrame ? frameCount + 1 : frameCount;
                }
                return;
            }
        }
    }
}
