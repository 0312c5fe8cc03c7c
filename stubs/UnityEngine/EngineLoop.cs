// Stand-in for the engine's player loop: the host's one entry to step frames and reset the world.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Host entry (stand-in only). A frame is one fixed step of 0.02 s: pending Starts, FixedUpdates,
    /// the physics step, Updates, due coroutines and UniTask continuations, async scene loads, then
    /// end-of-frame destroys.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame runs exactly one FixedUpdate and one Update, 0.02 s apart, unlike Unity,
        /// whose frames vary in length and may run zero or several FixedUpdates each.
        /// </summary>
        public const float Step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(long frame, double time, Action action)> continuations = new List<(long, double, Action)>();
        private static readonly List<(Object target, double time)> destroys = new List<(Object, double)>();
        internal static long frame;
        internal static double now;

        /// <summary>Clears every object, time and scene state, so each host starts from nothing.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            continuations.Clear();
            destroys.Clear();
            frame = 0;
            now = 0;
            Physics2D.Reset();
            SceneManager.Reset();
            Application.Reset();
            RenderTexture.active = null;
            RenderSettings.skybox = new Material();
        }

        /// <summary>Runs whole frames for about this much game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            frame++;
            now = frame * (double)Step;
            foreach (var b in Live())
                if (!b.started && b.awoken) { b.started = true; b.Send("Start"); }
            foreach (var b in Live()) if (b.started) b.Send("FixedUpdate");
            Physics2D.Simulate(Step);
            foreach (var b in Live()) if (b.started) b.Send("Update");
            foreach (var c in coroutines.ToArray()) if (c.Due) c.Advance();
            coroutines.RemoveAll(c => c.done);
            foreach (var due in continuations.Where(c => c.frame <= frame && c.time <= now + 1e-6).ToArray())
            {
                continuations.Remove(due);
                due.action();
            }
            SceneManager.CompleteLoads();
            foreach (var d in destroys.Where(d => d.time <= now + 1e-6).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        private static IEnumerable<MonoBehaviour> Live() =>
            behaviours.ToArray().Where(b => !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy);

        internal static void NextFrame(Action action) => continuations.Add((frame + 1, 0, action));

        internal static void After(double seconds, Action action) => continuations.Add((frame + 1, now + seconds, action));

        internal static void ScheduleDestroy(Object target, float delay) => destroys.Add((target, now + delay));

        private static void DestroyNow(Object target)
        {
            if (!target) return;
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
                go.transform.parent?.children.Remove(go.transform);
                go.transform.destroyed = true;
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (target is Component c && !(c is Transform)) DestroyComponent(c, c.gameObject.activeInHierarchy);
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is Behaviour b)
            {
                if (active) b.Deactivate();
                if (b.awoken) b.Send("OnDestroy");
            }
            if (c is Transform) return;
            c.gameObject.components.Remove(c);
            if (c is MonoBehaviour mb) behaviours.Remove(mb);
            c.destroyed = true;
        }
    }
}
