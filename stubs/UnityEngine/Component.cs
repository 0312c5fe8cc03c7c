// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: life-cycle messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue.transform;
        public string tag { get => gameObjectValue.tag; set => gameObjectValue.tag = value; }
        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);

        /// <summary>Stand-in hook: called once when AddComponent adds this component.</summary>
        internal virtual void OnAdded() { }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) Send("OnEnable"); else Send("OnDisable");
            }
        }

        internal void Activate()
        {
            if (destroyed) return;
            if (!awoken) { awoken = true; Send("Awake"); }
            if (enabledValue) Send("OnEnable");
        }

        internal virtual void Deactivate()
        {
            if (awoken && enabledValue) Send("OnDisable");
        }

        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Calls a message method by name, private or public, as the engine does.</summary>
        internal object Send(string message, params object[] args)
        {
            var key = (GetType(), message, args.Length);
            if (!Methods.TryGetValue(key, out var method))
            {
                for (Type t = GetType(); t != null && method == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == message && m.GetParameters().Length == args.Length) { method = m; break; }
                Methods[key] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // On an inactive object the coroutine just ends at once, unlike Unity, which logs an
            // error and does not start it.
            var coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.coroutines) if (c.owner == this) c.done = true;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            StopAllCoroutines();
        }
    }

    /// <summary>A running coroutine and when it resumes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        private long resumeFrame;
        private double resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Due => !done && EngineLoop.frame >= resumeFrame && EngineLoop.now >= resumeTime - 1e-6;

        /// <summary>Runs to the next yield: null resumes next frame, WaitForSeconds once that much game time has passed.</summary>
        internal void Advance()
        {
            if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
            try { done = !routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); done = true; return; }
            resumeFrame = EngineLoop.frame + 1;
            // Any other yielded value, such as a Coroutine, resumes next frame, unlike Unity,
            // which waits for that nested coroutine to finish.
            resumeTime = routine.Current is WaitForSeconds wait ? EngineLoop.now + wait.seconds : 0;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
