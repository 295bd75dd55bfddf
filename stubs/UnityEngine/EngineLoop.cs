// Stand-in for the Unity engine's player loop: each Step is one frame (time advances by
// DeltaTime; then Start for new scripts, Update, coroutines, LateUpdate, a pending level load and
// the destroys that are due). The start program and the tests drive it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Game time added by each Step.
        public static float DeltaTime = 1f / 30f;

        // Set by Application.Quit; the start program stops when it sees it.
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static string pendingLevel;
        internal static int frame;

        public static void Step()
        {
            frame++;
            Time.Advance(DeltaTime);

            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) scripts.Add(mb);

            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.started || !Runs(mb)) continue;
                mb.started = true;
                mb.Message("Start");
            }
            foreach (MonoBehaviour mb in scripts)
                if (mb.started && Runs(mb)) mb.Message("Update");

            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.ready) c.Advance();
            coroutines.RemoveAll(c => c.done);

            foreach (MonoBehaviour mb in scripts)
                if (mb.started && Runs(mb)) mb.Message("LateUpdate");

            if (pendingLevel != null)
            {
                Application.loadedLevelName = pendingLevel;
                pendingLevel = null;
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parentTransform == null && !go.keepOnLoad) Object.Destroy(go);
            }

            List<KeyValuePair<Object, double>> due;
            while ((due = pendingDestroys.FindAll(p => p.Value <= Time.now)).Count > 0)
            {
                pendingDestroys.RemoveAll(p => p.Value <= Time.now);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        // Steps until the condition holds (true) or timeoutSeconds of real time pass (false).
        // While a WWW is in flight each step sleeps 1 ms, so waiting for HTTP does not spin.
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds >= timeoutSeconds) return false;
                Step();
                if (WWW.inFlight > 0) Thread.Sleep(1);
            }
            return true;
        }

        // Destroys every object at once (OnDisable, then OnDestroy), stops every coroutine and resets time,
        // so that the game can be started again in the same process. PlayerPrefs are kept.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentTransform == null) go.DestroyNow();
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            pendingLevel = null;
            frame = 0;
            QuitRequested = false;
            Time.Reset();
            Application.loadedLevelName = "";
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.isEnabled && mb.owner.activeInHierarchy;
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.DestroyNow();
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            if (obj is MonoBehaviour mb)
            {
                mb.Disable();
                mb.Destroyed();
            }
            if (obj is Component c) RemoveRef(c.owner.components, c);
            obj.destroyed = true;
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }
    }
}
