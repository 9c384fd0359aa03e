// Stand-in for the Unity engine: the scene's objects, messages called by name, coroutines and the
// frame loop (PlayerLoop.Frame), and the cloning behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitFor;
        internal float resumeTime;
        internal int resumeFrame;
    }

    // One call of Frame() runs one frame of the engine, as Unity's player loop does.
    public static class PlayerLoop
    {
        public static void Frame() => Scene.Frame();

        // Stand-in only: empties the scene and the engine's state, so a host can start afresh.
        public static void Reset()
        {
            Scene.DestroyAll();
            Scene.frame = 0;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            AudioListener.volume = 1f;
            // Seeded with a fixed value, so each reset gives the same random sequence, whereas
            // Unity seeds its generator differently on each launch.
            Random.rng = new System.Random(1);
            Debug.messages.Clear();
        }
    }

    static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float next, float rate)> invokes = new();
        internal static readonly List<(Object obj, float time)> pendingDestroy = new();
        internal static int frame;
        internal static bool inFixedStep;
        internal static bool running;

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();

        // Messages reach methods of any access, declared on the script or a base class.
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            return methods[(type, name, argCount)] = found;
        }

        // Calls a message; one that returns IEnumerator runs as a coroutine. An exception is logged
        // and ends only this call.
        internal static bool Call(MonoBehaviour mb, string name, object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args?.Length ?? 0);
            if (m == null && args != null) { m = FindMethod(mb.GetType(), name, 0); args = null; }
            if (m == null) return false;
            try
            {
                var result = m.Invoke(mb, args);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // The enabled scripts of active objects, each checked as it is reached, since the scripts
        // called before it may have disabled or destroyed it.
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var go in objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && go.activeInHierarchy) yield return mb;
        }

        // Sends a message to every script of an object, enabled or not (contacts reach disabled ones).
        internal static void Send(GameObject go, string name, object arg)
        {
            if (go == null) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, name, new[] { arg });
        }

        static void RunStarts()
        {
            foreach (var mb in Behaviours())
                if (!mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in Behaviours())
                if (mb.started) Call(mb, message, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        // Runs a coroutine to its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { co.done = true; return; }
            co.waitFor = co.routine.Current;
            co.resumeFrame = frame;
            if (co.waitFor is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
        }

        static bool Alive(Coroutine co) => !co.done && co.owner != null && !co.owner.destroyed;

        static void ResumeCoroutines(bool fixedStep)
        {
            foreach (var co in coroutines.ToArray())
            {
                // A coroutine ends here only when it finishes or its owner is destroyed;
                // deactivating the owner's object does not stop it, whereas Unity stops a
                // GameObject's coroutines when it is deactivated.
                if (!Alive(co)) { co.done = true; continue; }
                bool ready = co.waitFor switch
                {
                    WaitForFixedUpdate _ => fixedStep && co.resumeFrame < frame,
                    _ when fixedStep => false,
                    WaitForSeconds _ => co.resumeFrame < frame && Time.time >= co.resumeTime - 1e-5f,
                    Coroutine other => other.done,
                    _ => co.resumeFrame < frame,
                };
                if (ready) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add((owner, method, Time.time + time, rate));

        static void RunInvokes()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                var inv = invokes[i];
                if (inv.owner.destroyed) { invokes.RemoveAt(i--); continue; }
                if (Time.time + 1e-5f < inv.next) continue;
                invokes[i] = (inv.owner, inv.method, inv.next + inv.rate, inv.rate);
                Call(inv.owner, inv.method, null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float time) => pendingDestroy.Add((obj, time));

        static void RunDestroys()
        {
            var due = pendingDestroy.Where(p => p.time <= Time.time + 1e-5f).ToList();
            pendingDestroy.RemoveAll(p => p.time <= Time.time + 1e-5f);
            foreach (var (obj, _) in due)
            {
                if (obj is GameObject go) DestroyObject(go);
                else if (obj is Component c && !(c is Transform)) { c.destroyed = true; c.gameObject.components.Remove(c); }
                else obj.destroyed = true;
            }
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            // No OnDisable or OnDestroy message is sent to the destroyed scripts, unlike Unity.
            foreach (var child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            go.transform.SetParent(null);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        internal static void DestroyAll()
        {
            foreach (var go in objects.ToArray()) DestroyObject(go);
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Physics.contacts.Clear();
        }

        internal static void Frame()
        {
            running = true;
            try { RunFrame(); }
            finally { running = false; }
            Application.EndFrame();
        }

        static void RunFrame()
        {
            frame++;
            Time.Advance();
            RunStarts();
            // Exactly one fixed step runs per frame, and time moves by fixedDeltaTime times
            // timeScale, whereas Unity runs as many fixed steps as the real elapsed time calls
            // for, possibly none.
            if (Time.timeScale > 0f)
            {
                inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Step();
                ResumeCoroutines(true);
                inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            ResumeCoroutines(false);
            Broadcast("LateUpdate");
            foreach (var mb in Behaviours())
                if (mb.gameObject.GetComponent<Camera>() is Camera cam && cam.enabled) Call(mb, "OnPreCull", null);
            Broadcast("OnGUI");
            RunDestroys();
            Input.EndFrame();
        }
    }

    // Instantiate's copy: the whole hierarchy with each component's saved fields, references that
    // lead inside the copied hierarchy pointed at the copies.
    static class Cloner
    {
        internal static Dictionary<object, object> Clone(GameObject source)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            Build(source, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map);
            var root = (GameObject)map[source];
            root.transform.parentTransform = null;
            // The copy is always made active, unlike Unity, where Instantiate keeps the source's
            // activeSelf, so cloning an inactive object gives an inactive copy.
            root.activeSelf = true;
            return map;
        }

        static void Build(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, true) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = copy;
            foreach (var c in source.components)
            {
                if (c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (var child in source.transform.children) Build(child.gameObject, map, pairs);
        }

        static bool Saved(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute)) &&
            (f.IsPublic || f.DeclaringType.Assembly == typeof(Object).Assembly) &&
            !(f.Name.Contains("<gameObject>"));

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Saved(f)) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in list) l.Add(CloneValue(e, map));
                    return l;
                case IDictionary dict:
                    var d = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in dict) d[e.Key] = CloneValue(e.Value, map);
                    return d;
            }
            var type = v.GetType();
            if (!type.IsValueType && type.Assembly == typeof(Object).Assembly)
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(v, copy, type, map);
                return copy;
            }
            return v;
        }
    }
}
