// Stand-in for the Unity engine: the scene, the lifecycle messages, coroutines, Invoke, Destroy, Instantiate and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<AsyncOperation> s_loads = new List<AsyncOperation>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static bool s_inFrame, s_endOfFrame;
        // Libraries that run every frame (DOTween) and forget their state on a reset.
        internal static readonly List<Action> s_tickers = new List<Action>();
        internal static readonly List<Action> s_resetters = new List<Action>();

        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public int Frame;
        }

        // --- Scene registry
        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static bool IsAsset(GameObject go) { return go.transform.root.gameObject.m_isAsset; }

        internal static IEnumerable<GameObject> SceneObjects() { return s_objects.Where(g => !g.m_destroyed && !IsAsset(g)).ToList(); }

        internal static IEnumerable<GameObject> Roots() { return SceneObjects().Where(g => g.transform.parent == null); }

        internal static IEnumerable<GameObject> Descendants(Transform t, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) yield break;
            yield return t.gameObject;
            foreach (var c in t.m_children.ToArray())
                foreach (var g in Descendants(c, includeInactive)) yield return g;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return SceneObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>();
            return SceneObjects().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.m_components).Where(c => c && type.IsInstanceOfType(c)).Cast<Object>();
        }

        // --- Magic methods
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            Dictionary<string, MethodInfo> cache;
            if (!s_methods.TryGetValue(type, out cache)) s_methods[type] = cache = new Dictionary<string, MethodInfo>();
            string key = name + "/" + paramCount;
            MethodInfo m;
            if (cache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            cache[key] = m;
            return m;
        }

        internal static object Call(Object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            return Invoke(target, m, args);
        }

        static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                if (!c) continue;
                var m = FindMethod(c.GetType(), name, 1);
                if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                {
                    Invoke(c, m, new[] { value });
                    any = true;
                    continue;
                }
                m = FindMethod(c.GetType(), name, 0);
                if (m != null)
                {
                    Invoke(c, m, new object[0]);
                    any = true;
                }
            }
            return any;
        }

        // --- Lifecycle
        internal static void OnComponentAdded(Component c)
        {
            var b = c as Behaviour;
            if (b == null || IsAsset(c.gameObject)) return;
            s_behaviours.Add(b);
            if (c.gameObject.activeInHierarchy) Activate(b);
        }

        static void Activate(Behaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake");
            }
            if (b.m_enabled && !b.m_onEnableCalled && !b.m_destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Deactivate(Behaviour b)
        {
            if (b.m_onEnableCalled)
            {
                b.m_onEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static Dictionary<GameObject, bool> ActiveSnapshot(GameObject go)
        {
            return Descendants(go.transform, true).ToDictionary(g => g, g => g.activeInHierarchy);
        }

        internal static void ApplyActiveChanges(Dictionary<GameObject, bool> before)
        {
            foreach (var kv in before)
            {
                var go = kv.Key;
                if (go.m_destroyed || IsAsset(go)) continue;
                bool now = go.activeInHierarchy;
                if (now == kv.Value) continue;
                foreach (var b in go.m_components.OfType<Behaviour>().ToArray())
                {
                    if (b.m_destroyed) continue;
                    if (now) Activate(b);
                    else
                    {
                        Deactivate(b);
                        var mb = b as MonoBehaviour;
                        if (mb != null) StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || IsAsset(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b.m_enabled) Activate(b);
            else Deactivate(b);
        }

        // --- Frames
        internal static void RunFrame(float dt)
        {
            s_inFrame = true;
            Time.Advance(dt);
            Input.BeginFrame();
            // No FixedUpdate call or physics step happens in this frame, and nothing is rendered;
            // Unity also runs FixedUpdate on its fixed timestep.
            var behaviours = s_behaviours.ToArray();
            foreach (var b in behaviours)
            {
                if (b.m_started || !b.isActiveAndEnabled || Doomed(b)) continue;
                b.m_started = true;
                var mb = b as MonoBehaviour;
                var r = Call(b, "Start") as IEnumerator;
                if (r != null && mb != null) StartCoroutine(mb, r, "Start");
            }
            foreach (var b in behaviours)
            {
                if (!b.m_started || !b.isActiveAndEnabled) continue;
                var mb = b as MonoBehaviour;
                if (mb != null) Call(b, "Update");
                else b.EngineUpdate();
            }
            TickCoroutines(false);
            TickInvokes();
            foreach (var tick in s_tickers.ToArray()) tick();
            foreach (var b in behaviours)
                if (b.m_started && b.isActiveAndEnabled && b is MonoBehaviour) Call(b, "LateUpdate");
            s_endOfFrame = true;
            TickCoroutines(true);
            s_endOfFrame = false;
            TickDestroys();
            TickLoads();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_objects.RemoveAll(g => g.m_destroyed);
            s_inFrame = false;
        }

        // A behaviour whose own or its object's destruction is due by this frame's end gets no Start, as in Unity.
        static bool Doomed(Behaviour b)
        {
            return s_destroys.Any(d => (ReferenceEquals(d.Key, b) || ReferenceEquals(d.Key, b.gameObject)) && Time.time + 1E-5f >= d.Value);
        }

        // --- Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool moved;
            try
            {
                moved = co.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                moved = false;
            }
            if (!moved)
            {
                co.m_done = true;
                return;
            }
            object y = co.m_routine.Current;
            co.m_wait = null;
            co.m_endOfFrame = false;
            co.m_readyFrame = Time.frameCount + 1;
            if (y is WaitForEndOfFrame)
            {
                co.m_endOfFrame = true;
                co.m_readyFrame = s_inFrame && !s_endOfFrame ? Time.frameCount : Time.frameCount + 1;
            }
            else if (y is WaitForSeconds)
            {
                float until = Time.time + ((WaitForSeconds)y).m_Seconds;
                co.m_wait = () => Time.time >= until - 1E-5f;
            }
            else if (y is Coroutine)
            {
                var c = (Coroutine)y;
                co.m_wait = () => c.m_done;
            }
            else if (y is IEnumerator)
            {
                var child = new Coroutine { m_owner = co.m_owner, m_routine = (IEnumerator)y };
                s_coroutines.Add(child);
                Advance(child);
                co.m_wait = () => child.m_done;
            }
            else if (y is AsyncOperation)
            {
                var op = (AsyncOperation)y;
                co.m_wait = () => op.isDone;
            }
            else if (y is CustomYieldInstruction)
            {
                var cy = (CustomYieldInstruction)y;
                co.m_wait = () => !cy.keepWaiting;
            }
        }

        static void TickCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner == null || !co.m_owner.gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    continue;
                }
                if (co.m_endOfFrame != endOfFrame || Time.frameCount < co.m_readyFrame) continue;
                if (co.m_wait != null && !co.m_wait()) continue;
                Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in s_coroutines)
                if (co.m_owner == (object)owner && match(co)) co.m_done = true;
        }

        // --- Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            s_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + time, Frame = s_inFrame ? Time.frameCount : Time.frameCount - 1 });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Any(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        static void TickInvokes()
        {
            foreach (var i in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(i)) continue;
                if (i.Owner.m_destroyed)
                {
                    s_invokes.Remove(i);
                    continue;
                }
                if (Time.time < i.Time - 1E-5f || Time.frameCount <= i.Frame) continue;
                s_invokes.Remove(i);
                Call(i.Owner, i.Method);
            }
        }

        // --- Destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void TickDestroys()
        {
            foreach (var d in s_destroys.ToArray())
            {
                if (Time.time + 1E-5f < d.Value) continue;
                s_destroys.Remove(d);
                DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go != null)
            {
                var all = Descendants(go.transform, true).ToList();
                if (!IsAsset(go))
                {
                    foreach (var g in all)
                        foreach (var b in g.m_components.OfType<Behaviour>().ToArray()) Deactivate(b);
                    foreach (var g in all)
                        foreach (var b in g.m_components.OfType<Behaviour>().ToArray())
                            if (b.m_awoken && !b.m_destroyed) Call(b, "OnDestroy");
                }
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                go.transform.m_parent = null;
                foreach (var g in all)
                {
                    foreach (var c in g.m_components)
                    {
                        c.m_destroyed = true;
                        if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
                    }
                    g.m_destroyed = true;
                }
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    DestroyNow(comp.gameObject);
                    return;
                }
                var b = comp as Behaviour;
                if (b != null && !IsAsset(comp.gameObject))
                {
                    Deactivate(b);
                    if (b.m_awoken) Call(b, "OnDestroy");
                }
                if (comp is MonoBehaviour) StopCoroutines((MonoBehaviour)comp, x => true);
                comp.gameObject.m_components.Remove(comp);
                comp.m_destroyed = true;
                return;
            }
            obj.m_destroyed = true;
        }

        // --- Instantiate
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An object that is neither a GameObject nor a Component is copied with
                // MemberwiseClone, so its lists, arrays and nested objects stay shared with the
                // original. Unity duplicates the serialized data, so such lists and nested
                // serializable classes become separate copies.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToList())
            {
                var src = kv.Key as Component;
                if (src == null || src is Transform) continue;
                CopySerialized(src, kv.Value, map, 0);
            }
            if (parent != null)
            {
                root.transform.m_parent = parent;
                parent.m_children.Add(root.transform);
            }
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            var created = Descendants(root.transform, true).ToList();
            foreach (var g in created)
            {
                g.m_isAsset = false;
                Register(g);
            }
            if (!IsAsset(root))
            {
                foreach (var g in created)
                    foreach (var b in g.m_components.OfType<Behaviour>())
                    {
                        s_behaviours.Add(b);
                    }
                foreach (var g in created)
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (var b in g.m_components.OfType<Behaviour>().ToArray()) Activate(b);
                }
            }
            if (original is GameObject) return root;
            Object mapped;
            return map.TryGetValue(original, out mapped) ? mapped : null;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, true);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.m_activeSelf = src.m_activeSelf;
            map[src] = dst;
            var st = src.transform;
            var dt = dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = dst;
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).m_enabled = b.m_enabled;
                dst.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.m_children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.m_parent = dt;
                dt.m_children.Add(cc.transform);
            }
            return dst;
        }

        static readonly Type[] s_engineBases = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object) };

        static void CopySerialized(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && Array.IndexOf(s_engineBases, t) < 0; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            // Nested collections such as List<List<int>> or int[][] pass this check and are
            // copied. Unity's serializer does not serialize them.
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            return t.IsClass && !t.IsAbstract && t.IsSerializable;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string) return v;
            // A plain nested object reached at depth 8 or deeper becomes null here. Unity's
            // serializer allows nesting down to its depth limit of 10.
            if (depth > 7) return null;
            var arr = v as Array;
            if (arr != null)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            var list = v as IList;
            if (list != null && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(CloneValue(e, map, depth + 1));
                return copy;
            }
            object inst = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopySerialized(v, inst, map, depth + 1);
            return inst;
        }

        // --- Scene loads
        internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
        {
            var op = new AsyncOperation { m_scene = name, m_additive = additive, m_async = async, m_frame = Time.frameCount };
            s_loads.Add(op);
            return op;
        }

        static void TickLoads()
        {
            bool blocked = false;
            foreach (var op in s_loads.ToArray())
            {
                if (op.m_async)
                {
                    if (blocked) continue;
                    if (op.progress < 0.9f)
                    {
                        if (Time.frameCount > op.m_frame) op.progress = 0.9f;
                        blocked = true;
                        continue;
                    }
                    if (!op.allowSceneActivation)
                    {
                        blocked = true;
                        continue;
                    }
                }
                s_loads.Remove(op);
                LoadScene(op);
            }
        }

        static void LoadScene(AsyncOperation op)
        {
            // A non-additive load here only destroys the current roots that are not marked to
            // persist. No objects of the named scene are created, whereas Unity builds the scene's
            // content.
            if (!op.m_additive)
            {
                foreach (var root in Roots().ToList())
                    if (!root.m_dontDestroy) DestroyNow(root);
                Application.s_loadedLevelName = op.m_scene;
            }
            op.progress = 1f;
            op.isDone = true;
            FrameDriver.OnSceneLoaded(op.m_scene, op.m_additive);
            if (!op.m_additive)
                foreach (var b in s_behaviours.ToArray())
                    if (!b.m_destroyed && b.gameObject.activeInHierarchy && b is MonoBehaviour)
                    {
                        // The level index passed here is always 0; Unity passes the loaded scene's
                        // build index.
                        if (FindMethod(b.GetType(), "OnLevelWasLoaded", 1) != null) Call(b, "OnLevelWasLoaded", 0);
                        else Call(b, "OnLevelWasLoaded");
                    }
        }

        internal static void BroadcastAll(string message, params object[] args)
        {
            foreach (var b in s_behaviours.ToArray())
                if (!b.m_destroyed && b is MonoBehaviour) Call(b, message, args);
        }

        // --- Reset
        internal static void Clear()
        {
            foreach (var root in Roots().ToList()) DestroyNow(root);
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_loads.Clear();
            s_inFrame = s_endOfFrame = false;
            foreach (var reset in s_resetters.ToArray()) reset();
        }
    }
}
