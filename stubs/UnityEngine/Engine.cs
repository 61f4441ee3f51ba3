// Stand-in for Unity's player loop: message dispatch by reflection, activation, Invoke, coroutines,
// Destroy, Instantiate (deep copy of a hierarchy) and scene loading, on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation { public string method; public float due, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pending = new List<Component>();
        static readonly List<MonoBehaviour> invoking = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static bool buildingAsset, inFrame;
        static int suspend;
        internal static string levelToLoad;

        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
        internal static List<GameObject> LiveObjects() { objects.RemoveAll(g => g.destroyed); return objects.ToList(); }
        internal static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                foreach (GameObject d in Subtree(c.gameObject)) yield return d;
        }

        // ---- lifecycle ----
        internal static void Added(Component c)
        {
            if (c.gameObject.isAsset) return;
            if (suspend > 0) { pending.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Wake(c);
        }
        static void Wake(Component c)
        {
            if (c.destroyed || c.gameObject.isAsset) return;
            if (suspend > 0) { pending.Add(c); return; }
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.enableCalled && !c.destroyed && c.gameObject.activeInHierarchy) { c.enableCalled = true; Call(c, "OnEnable"); }
        }
        static void Sleep(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Call(c, "OnDisable");
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }
        internal static void ActivationChanged(GameObject root, List<GameObject> before)
        {
            if (root.isAsset) return;
            foreach (GameObject g in Subtree(root).ToList())
            {
                bool was = before.Contains(g), now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (now) Wake(c);
                    else { Sleep(c); if (c is MonoBehaviour mb) StopCoroutines(mb, x => true); }
                }
            }
        }

        /// <summary>Objects made inside a Loading() block are awoken together when it ends, as a loaded scene or a copy is.</summary>
        internal static IDisposable Loading() { suspend++; return new EndLoading(); }
        class EndLoading : IDisposable
        {
            bool done;
            public void Dispose()
            {
                if (done) return;
                done = true;
                if (--suspend > 0) return;
                var list = pending.ToList();
                pending.Clear();
                foreach (Component c in list) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
            }
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg ? 1 : 0);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return methods[key] = found;
        }
        internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = FindMethod(c.GetType(), name, hasArg);
            if (m == null) return false;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type p = m.GetParameters()[0].ParameterType;
                args = new[] { arg != null || !p.IsValueType ? arg : Activator.CreateInstance(p) };
            }
            try
            {
                object result = m.Invoke(c, args);
                // Any message whose method returns an IEnumerator is run as a coroutine here,
                // Awake and Update included, while Unity documents that Awake and Update cannot be
                // coroutines.
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.Uncaught(e.InnerException); }
            catch (ArgumentException e) { Debug.Uncaught(e); }
            return true;
        }
        internal static bool SendTo(GameObject g, string name, object arg, bool hasArg = true)
        {
            bool any = false;
            foreach (Component c in g.components.ToList())
                if (c is MonoBehaviour && !c.destroyed) any |= Call(c, name, arg, hasArg && arg != null);
            return any;
        }
        static void Broadcast(string name)
        {
            foreach (GameObject g in LiveObjects())
                foreach (Component c in g.components.ToList())
                    if (c is Behaviour b && b.enabled && c.started && !c.destroyed && g.activeInHierarchy) Call(c, name);
        }
        internal static void SendToAll(string name, object arg)
        {
            foreach (GameObject g in LiveObjects()) if (g.activeInHierarchy) SendTo(g, name, arg);
        }

        // ---- frame loop ----
        internal static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (GameObject g in LiveObjects())
                    foreach (Component c in g.components.ToList())
                        if (!c.started && c.awoken && c is Behaviour b && b.enabled && !c.destroyed && g.activeInHierarchy)
                        {
                            c.started = true; again = true;
                            Call(c, "Start");
                        }
            }
        }
        internal static void Frame(float dt)
        {
            inFrame = true;
            Time.BeginFrame(dt);
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.BeginFixed();
                Broadcast("FixedUpdate");
                Physics.StepContacts();
                Resume(y => y is WaitForFixedUpdate);
                Time.EndFixed();
            }
            RunStarts();
            SendMouseEvents();
            Broadcast("Update");
            RunInvokes();
            Resume(y => !(y is WaitForEndOfFrame || y is WaitForFixedUpdate));
            Broadcast("LateUpdate");
            // OnGUI is called once per frame here; Unity calls it several times a frame, once for
            // each GUI event such as layout and repaint.
            Broadcast("OnGUI");
            Resume(y => y is WaitForEndOfFrame);
            foreach (var d in timedDestroys.Where(d => d.Value <= Time.time).ToList()) { timedDestroys.Remove(d); DestroyNow(d.Key); }
            // Queued destroys run here, after LateUpdate, OnGUI and end-of-frame coroutines;
            // Unity's docs put actual destruction after the current Update loop and before
            // rendering.
            while (destroyQueue.Count > 0) { Object o = destroyQueue[0]; destroyQueue.RemoveAt(0); DestroyNow(o); }
            Input.EndFrame();
            inFrame = false;
            if (levelToLoad != null) { string name = levelToLoad; levelToLoad = null; LoadLevel(name); }
        }

        // OnMouseDown/Over/Up to the object the host put under the mouse, if it has a collider, as Unity sends them before Update.
        static void SendMouseEvents()
        {
            GameObject g = Input.mouseOver;
            if (g == null || !g.activeInHierarchy || g.GetComponent<Collider>() == null) return;
            if (Input.GetMouseButtonDown(0)) SendTo(g, "OnMouseDown", null);
            // Only OnMouseDown, OnMouseOver and OnMouseUp are sent here; Unity also sends
            // OnMouseEnter, OnMouseExit, OnMouseDrag and OnMouseUpAsButton.
            SendTo(g, "OnMouseOver", null);
            // OnMouseUp goes to whatever is under the mouse at release here; Unity sends it to the
            // collider the button was pressed on, even if the mouse has since left it.
            if (Input.GetMouseButtonUp(0)) SendTo(g, "OnMouseUp", null);
        }

        // ---- Invoke ----
        internal static void Track(MonoBehaviour mb) { if (!invoking.Contains(mb)) invoking.Add(mb); }
        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in invoking.ToList())
            {
                if (mb.destroyed) { invoking.Remove(mb); continue; }
                foreach (Invocation inv in mb.invokes.ToList())
                {
                    if (inv.due > Time.time + 1e-5f || !mb.invokes.Contains(inv)) continue;
                    if (inv.rate > 0f) inv.due += inv.rate; else mb.invokes.Remove(inv);
                    if (!Call(mb, inv.method)) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Debug.Uncaught(e); more = false; }
                if (!more || co.done) { Finish(co); return; }
                object y = co.routine.Current;
                if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested, null);
                if (y is Coroutine inner && inner.done) continue;
                co.waitFor = y;
                co.frame = Time.frameCount;
                co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
                return;
            }
        }
        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }
        static bool Ready(Coroutine co)
        {
            object y = co.waitFor;
            if (y is WaitForEndOfFrame) return true;
            if (co.frame >= Time.frameCount && !(y is WaitForFixedUpdate)) return false;
            if (y is WaitForSeconds) return Time.time + 1e-5f >= co.resumeAt;
            if (y is Coroutine inner) return inner.done;
            if (y is WWW www) return www.isDone;
            if (y is AsyncOperation op) return op.isDone;
            return true;
        }
        static void Resume(Func<object, bool> phase)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !phase(co.waitFor)) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co)) Step(co);
            }
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) Finish(co);
        }

        // ---- destroy ----
        internal static void DestroyAtEndOfFrame(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float when) { timedDestroys.Add(new KeyValuePair<Object, float>(o, when)); }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var all = Subtree(go).ToList();
                foreach (GameObject g in all) foreach (Component c in g.components.ToList()) Sleep(c);
                foreach (GameObject g in all) foreach (Component c in g.components.ToList()) DestroyComponent(c);
                foreach (GameObject g in all) g.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (o is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here; Unity refuses and
                // logs an error that destroying the transform component is not allowed.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Sleep(c);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); mb.invokes.Clear(); }
        }

        // ---- scenes ----
        internal static void LoadLevel(string name)
        {
            if (inFrame) { levelToLoad = name; return; }
            if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            foreach (GameObject g in LiveObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(g);
            foreach (var d in destroyQueue.ToList()) DestroyNow(d);
            destroyQueue.Clear();
            Application.loadedLevelName = name;
            Application.loadedLevel = sceneOrder.IndexOf(name);
            using (Loading()) build();
            SendToAll("OnLevelWasLoaded", Application.loadedLevel);
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy, original.GetType(), map, typeof(Object));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            bool wasAsset = buildingAsset;
            buildingAsset = false;
            GameObject root;
            using (Loading())
            {
                var pairs = new List<Component>();
                root = CloneTree(srcRoot, null, map, pairs);
                foreach (Component c in pairs)
                    CopyFields(c, map[c], c.GetType(), map, c is Transform ? typeof(Transform) : typeof(MonoBehaviour));
                root.name = srcRoot.name + "(Clone)";
                if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
                buildingAsset = wasAsset;
            }
            return original is Component oc ? (Object)map[oc] : root;
        }
        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            var g = new GameObject(src.name, src.transform.GetType());
            map[src] = g;
            g.tag = src.tag; g.layer = src.layer; g.active = src.active;
            map[src.transform] = g.transform;
            pairs.Add(src.transform);
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            if (parent != null) { g.transform.SetParent(parent, false); g.transform.localPosition = src.transform.localPosition; }
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.Attach(g);
                if (c is Behaviour b) ((Behaviour)d).SetEnabledSilently(b.enabled);
                g.components.Add(d);
                map[c] = d;
                pairs.Add(c);
                Added(d);
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, g.transform, map, pairs);
            return g;
        }

        static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, Type stopAt)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == engineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType ? f.IsInitOnly : !Serialized(f)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }
        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engineAssembly || t.IsSerializable;
        }
        static object CloneValue(object v, Dictionary<object, object> map)
        {
            // A null field stays null in the copy here; Unity's serializer keeps no null for
            // fields of custom serializable classes and gives the copy a new instance instead.
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                    result = Delegate.Combine(result, part.Target is Object target && map.TryGetValue(target, out object nt)
                        ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
                return result;
            }
            if (t.IsArray)
            {
                var src = (Array)v;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                map[v] = arr;
                for (int i = 0; i < src.Length; i++) arr.SetValue(CloneValue(src.GetValue(i), map), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object e in (IList)v) list.Add(CloneValue(e, map));
                return list;
            }
            if (t.Assembly == engineAssembly && t.IsValueType) return v;
            if (t.Assembly == engineAssembly || t.IsSerializable && t.Assembly != typeof(object).Assembly)
            {
                object copy = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
                if (!t.IsValueType) map[v] = copy;
                CopyFields(v, copy, t, map, typeof(object));
                return copy;
            }
            // A serialized value from the core library that is neither an array nor a List, such
            // as a Dictionary, is handed back as it stands, so original and copy share it; Unity
            // does not serialize dictionaries, so a clone keeps the one its own constructor made.
            return v;
        }

        internal static void Reset()
        {
            foreach (GameObject g in LiveObjects()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); pending.Clear(); invoking.Clear(); coroutines.Clear(); destroyQueue.Clear(); timedDestroys.Clear();
            scenes.Clear(); sceneOrder.Clear(); suspend = 0; levelToLoad = null; inFrame = false; buildingAsset = false;
        }
    }
}
