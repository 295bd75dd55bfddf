// Stand-in for the Unity engine's Object: the base of everything the engine owns. A destroyed
// object compares equal to null, Instantiate copies a GameObject with its children and
// components, Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed;
            bool yNull = (object)y == null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            EngineLoop.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub flags the object even when it has a parent; Unity's DontDestroyOnLoad
            // works only for root objects and warns otherwise.
            if (go != null) go.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // MemberwiseClone is shallow, so the copy shares arrays, lists and other reference
                // fields with the original; Unity's Instantiate copies the object's serialised
                // data, giving the copy its own.
                Object copy = (Object)original.MemberwiseClone();
                copy._name = original._name + "(Clone)";
                return copy;
            }

            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            List<GameObject> srcTree = new List<GameObject>();
            srcRoot.CollectTree(srcTree);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

            // First the objects and their components, then the links between them, then the
            // components' fields, so that every reference inside the copied hierarchy can be
            // pointed at its copy.
            List<GameObject> tree = new List<GameObject>();
            foreach (GameObject sg in srcTree)
            {
                GameObject cg = new GameObject(sg.name);
                cg.activeSelf = sg.activeSelf;
                map[sg] = cg;
                map[sg.transform] = cg.transform;
                foreach (Component sc in sg.components)
                {
                    if (sc is Transform) continue;
                    Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
                    cc.owner = cg;
                    cg.components.Add(cc);
                    map[sc] = cc;
                }
                tree.Add(cg);
            }
            foreach (GameObject sg in srcTree)
            {
                Transform st = sg.transform, ct = ((GameObject)map[sg]).transform;
                if (sg != srcRoot)
                {
                    ct.parentTransform = (Transform)map[st.parentTransform];
                    ct.parentTransform.children.Add(ct);
                }
                ct.localPosition = sg == srcRoot ? st.position : st.localPosition;
                ct.localRotation = st.localRotation;
                ct.localScale = st.localScale;
                foreach (Component sc in sg.components)
                    if (!(sc is Transform)) CopyFields(sc, (Component)map[sc], map);
            }
            tree[0].name = srcRoot.name + "(Clone)";

            foreach (GameObject cg in tree)
                if (cg.activeInHierarchy) cg.Activated();
            return (Object)map[original];
        }

        // The engine copies what it serialises: every public field of the game's scripts (values,
        // strings, engine objects, arrays and lists of them) and the whole state of the engine's
        // and plug-ins' own components. Private fields of scripts start fresh, as Awake sets them
        // again on the copy. Arrays and lists are copied, and references to objects inside the
        // copied hierarchy point at their copies.
        private static readonly Dictionary<Type, List<FieldInfo>> copiedFields = new Dictionary<Type, List<FieldInfo>>();

        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).isEnabled = b.isEnabled;
            foreach (FieldInfo f in FieldsToCopy(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        private static List<FieldInfo> FieldsToCopy(Type type)
        {
            List<FieldInfo> fields;
            if (copiedFields.TryGetValue(type, out fields)) return fields;
            fields = new List<FieldInfo>();
            Assembly engine = typeof(Object).Assembly;
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // Private fields of the game's scripts are skipped here even when marked
                    // SerializeField, which Unity serialises and so copies into the clone.
                    if (t.Assembly != engine && !(f.IsPublic && Serialised(f.FieldType))) continue;
                    fields.Add(f);
                }
            }
            copiedFields[type] = fields;
            return fields;
        }

        private static bool Serialised(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialised(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialised(t.GetGenericArguments()[0]);
            return t != typeof(object) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is Object)
            {
                object copy;
                return map.TryGetValue(value, out copy) ? copy : value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            // An instance of a Serializable class comes back as the same object, so the original
            // and the clone share it; Unity serialises such fields by value and gives the clone
            // its own copy.
            return value;
        }
    }
}
