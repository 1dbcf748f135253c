/*
 * Fills unset serialized fields of every MonoBehaviour under a root, inactive ones included, as a
 * loaded scene would hold them. A field counts when public or marked SerializeField, and not
 * HideInInspector or readonly; only classes from the game's assembly are scanned. A null or
 * destroyed value, or a null array slot, is replaced by what Make builds for its type. New game
 * components and Serializable objects are filled in turn, up to a depth limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

// Gives the scripts' unset serialized fields what a saved scene would hold: blank objects and assets.
public static class Placeholders
{
    static readonly Assembly game = typeof(UIMainManager).Assembly;

    public static void Fill(GameObject root)
    {
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true)) Fill(c, c.gameObject, 0);
    }

    static void Fill(object o, GameObject owner, int depth)
    {
        // Stops at the first base class outside the game's assembly, so Unity's own fields are
        // never touched.
        for (var t = o.GetType(); t != null && t.Assembly == game; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.IsInitOnly) continue;
                var v = f.GetValue(o);
                // Existing arrays are kept; only null slots are filled, named after the field plus
                // index.
                if (v is Array a)
                {
                    for (int i = 0; i < a.Length; i++)
                        if (Null(a.GetValue(i))) a.SetValue(Make(a.GetType().GetElementType(), f.Name + i, owner, depth), i);
                }
                else if (Null(v)) f.SetValue(o, Make(f.FieldType, f.Name, owner, depth));
            }
    }

    /// <summary>
    /// A destroyed Unity object converts to false, so it counts as unset too.
    /// </summary>
    static bool Null(object v) => v == null || v is UnityEngine.Object u && !u;

    // The owner's own component, a child object named after the field (with the component asked for), a blank asset, or an empty value.
    static object Make(Type t, string name, GameObject owner, int depth)
    {
        if (t == typeof(string)) return "";
        if (t == typeof(AnimationCurve)) return AnimationCurve.Linear(0, 0, 1, 1);
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (typeof(UnityEventBase).IsAssignableFrom(t) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            return Activator.CreateInstance(t);
        if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
        {
            // A scene component's fields use depth 0 and each new game component one more, so at
            // most three generations of new objects are made below it.
            if (t.IsAbstract || depth > 2) return null;
            // A component field of a kind that its own object already has (not a Transform) takes that component.
            var own = typeof(Transform).IsAssignableFrom(t) ? null : owner.GetComponents<Component>().FirstOrDefault(t.IsInstanceOfType);
            if (own != null) return own;
            // A UI owner or a RectTransform field gives the child a RectTransform.
            var g = owner.transform is RectTransform || t == typeof(RectTransform) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            g.transform.SetParent(owner.transform, false);
            if (t == typeof(GameObject)) return g;
            if (typeof(Transform).IsAssignableFrom(t)) return g.transform;
            var c = g.AddComponent(t);
            // Only game components are filled further; engine components keep their defaults.
            if (t.Assembly == game) Fill(c, g, depth + 1);
            return c;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            var asset = (UnityEngine.Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }
        // Serializable classes with a public parameterless constructor are built and filled with
        // the same owner, so their object fields become children of it.
        if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
        {
            var o = Activator.CreateInstance(t);
            Fill(o, owner, depth + 1);
            return o;
        }
        return null;
    }
}
