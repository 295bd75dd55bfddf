// Stand-in for the Unity engine's MonoBehaviour: the base of scripts. The engine finds their
// message methods (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, and those named in
// SendMessage) by name, public or not; the most derived declaration is the one called. An
// exception in a message is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableSent;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        // Awake the first time the object is active, then OnEnable if enabled.
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Message("Awake");
            }
            if (isEnabled && !enableSent && !destroyed && owner.activeInHierarchy)
            {
                enableSent = true;
                Message("OnEnable");
            }
        }

        internal void Disable()
        {
            if (!enableSent) return;
            enableSent = false;
            Message("OnDisable");
        }

        // The object went inactive: OnDisable, and its coroutines stop.
        internal void Deactivate()
        {
            Disable();
            StopAllCoroutines();
        }

        internal void Destroyed()
        {
            StopAllCoroutines();
            if (awoken) Message("OnDestroy");
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.coroutines)
                if (ReferenceEquals(c.owner, this)) c.done = true;
        }

        internal void Message(string methodName)
        {
            MethodInfo m = FindMethod(GetType(), methodName, 0);
            if (m != null) Invoke(m, this, null);
        }

        // SendMessage: the method with one parameter gets the value, one without parameters is
        // called without it.
        internal static bool Call(MonoBehaviour target, string methodName, object value, bool hasValue)
        {
            MethodInfo m = hasValue ? FindMethod(target.GetType(), methodName, 1) : null;
            if (m != null)
            {
                Invoke(m, target, new[] { value });
                return true;
            }
            m = FindMethod(target.GetType(), methodName, 0);
            if (m == null) return false;
            Invoke(m, target, null);
            return true;
        }

        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        private static MethodInfo FindMethod(Type type, string methodName, int parameters)
        {
            var key = (type, methodName, parameters);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.GetParameters().Length == parameters) found = m;
            methods[key] = found;
            return found;
        }

        private static void Invoke(MethodInfo m, MonoBehaviour target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
            catch (ArgumentException e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }
}
