// Stand-in for the Unity engine's GameObject: a named object in the scene hierarchy holding a
// Transform and other components. It runs Awake/OnEnable/OnDisable as it becomes active or
// inactive in the hierarchy, and AddComponent honours [RequireComponent].
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keepOnLoad;
        private readonly Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.owner = this;
            components.Add(_transform);
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public bool activeSelf
        {
            get { return selfActive; }
            internal set { selfActive = value; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parentTransform)
                    if (!t.owner.selfActive) return false;
                return true;
            }
        }

        // The engine's old flag: reading it tells whether the object is active in the hierarchy.
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            ChangeHierarchy(this, () => selfActive = value);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            foreach (GameObject go in tree)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        internal T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        public Component AddComponent(string className)
        {
            Type type;
            if (!typesByName.TryGetValue(className, out type))
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = assembly.GetType(className);
                    if (t != null && typeof(Component).IsAssignableFrom(t)) type = t;
                }
                typesByName[className] = type;
            }
            if (type == null)
            {
                Debug.LogError("AddComponent: no script class named '" + className + "'");
                return null;
            }
            return AddComponent(type);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) == null)
                        AddComponent(needed);

            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour mb) mb.Activate();
            return c;
        }

        public void SendMessage(string methodName)
        {
            Send(methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, value, true);
        }

        private void Send(string methodName, object value, bool hasValue)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    received |= MonoBehaviour.Call(mb, methodName, value, hasValue);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal void CollectTree(List<GameObject> tree)
        {
            tree.Add(this);
            foreach (Transform child in _transform.children)
                child.owner.CollectTree(tree);
        }

        // Runs a change to the hierarchy (an active flag, a parent) and then the messages of every
        // object under root whose activeInHierarchy it changed.
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            root.CollectTree(tree);
            bool[] was = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++) was[i] = tree[i].activeInHierarchy;
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                if (go.destroyed || go.activeInHierarchy == was[i]) continue;
                if (was[i]) go.Deactivated(); else go.Activated();
            }
        }

        internal void Activated()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && activeInHierarchy) mb.Activate();
        }

        internal void Deactivated()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) mb.Deactivate();
        }

        // Destroys the object and everything under it now: OnDisable, then OnDestroy for the
        // components whose Awake ran, then the objects count as null.
        internal void DestroyNow()
        {
            if (destroyed) return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            foreach (GameObject go in tree) go.Deactivated();
            foreach (GameObject go in tree)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb) mb.Destroyed();
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                EngineLoop.RemoveRef(EngineLoop.objects, go);
            }
            if (_transform.parentTransform != null)
                EngineLoop.RemoveRef(_transform.parentTransform.children, _transform);
        }
    }
}
