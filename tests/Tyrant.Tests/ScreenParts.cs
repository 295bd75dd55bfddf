using System;
using System.Reflection;
using UnityEngine;

namespace Tyrant.Tests
{
    // Builds the objects a screen's scene would hold, with the fields the inspector would set.
    static class ScreenParts
    {
        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        public static T Part<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        // What a scene held for a script: the script on an object of its own (under parent), set up
        // by set, each component field still empty given a blank object (its fields filled the same
        // way), then activated so that Awake sees its fields.
        public static T Place<T>(Transform parent = null, Action<T> set = null) where T : Component
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            go.transform.parent = parent;
            T part = go.AddComponent<T>();
            set?.Invoke(part);
            Fill(part, 3);
            go.SetActive(true);
            return part;
        }

        static void Fill(Component part, int depth)
        {
            foreach (FieldInfo field in part.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                Type type = field.FieldType;
                if (field.GetValue(part) != null)
                    continue;
                if (type.IsArray && typeof(Component).IsAssignableFrom(type.GetElementType()))
                    field.SetValue(part, Array.CreateInstance(type.GetElementType(), 0));
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && depth > 0) {
                    GameObject go = new GameObject(field.Name);
                    go.transform.parent = part.transform;
                    Component blank = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    field.SetValue(part, blank);
                    Fill(blank, depth - 1);
                }
            }
        }

        // Templates are kept out of the scene, under the managers' object so that they outlast
        // screen changes.
        public static Transform Prefabs()
        {
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            prefabs.transform.parent = Managers.ScreenMgr.transform;
            return prefabs.transform;
        }

        // A card with the slots its loading and refreshing use, built as the start builds its own,
        // beside the level icon it copies.
        public static T Card<T>(GameObject parent, string name) where T : UICard
        {
            return Example.GameStart.Card<T>(parent, name, Part<tk2dSprite>(parent, name + "LevelIcon"));
        }
    }
}
